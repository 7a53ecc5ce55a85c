// Pointer helper of SvgLineChartComponent, imported once by ClientScriptLoader.EnsureSvgLineChartAsync:
// svgLineChart.getViewBoxX(svg, clientX, viewBoxWidth) turns a pointer's client X into the X of the
// chart's viewBox (0..viewBoxWidth), or null when the element can't be measured.
window.svgLineChart = {
    getViewBoxX(svgElement, clientX, viewBoxWidth) {
        if (!svgElement || typeof svgElement.getBoundingClientRect !== 'function') {
            return null;
        }
        const ctm = typeof svgElement.getScreenCTM === 'function' ? svgElement.getScreenCTM() : null;
        if (ctm && typeof svgElement.createSVGPoint === 'function') {
            const point = svgElement.createSVGPoint();
            point.x = clientX;
            point.y = 0;
            const x = point.matrixTransform(ctm.inverse()).x;
            return Number.isFinite(x) ? x : null;
        }
        const rect = svgElement.getBoundingClientRect();
        if (!rect.width) {
            return null;
        }
        const width = viewBoxWidth || 1000;
        return ((clientX - rect.left) / rect.width) * width;
    },
};

export { };
