// The test classes share one in-process backend stand-in whose store commands change, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
