// Rating pages' scripts: IntDataDistributedChartService, the bar chart of an integer-indexed
// distribution (the Elo distribution on /eloTop), drawn with window.ApexCharts.
(function () {
    'use strict';

    const escapeHtml = text => String(text ?? '').replace(/[&<>"']/g, c => ({ '&': '&amp;', '<': '&lt;', '>': '&gt;', '"': '&quot;', "'": '&#39;' }[c]));

    // Reads a field whatever its casing (the C# side may send Index or index).
    const field = (obj, name) => obj[name] ?? obj[name.charAt(0).toUpperCase() + name.slice(1)];

    window.IntDataDistributedChartService = {
        // data: [{index, value, tooltipItems[], tooltipHeader, tooltipValueLabel, tooltipItemsHeader}],
        // palette: one colour per point; annotations: [{index, text, color}]. Returns an object whose
        // dispose() removes the chart.
        createChart(chartId, data, palette, title, annotations, xAxisTitle, yAxisTitle) {
            const element = document.getElementById(chartId);
            if (!element || typeof window.ApexCharts === 'undefined') {
                return { dispose() { } };
            }

            const points = (data || []).map(p => ({
                index: field(p, 'index'),
                value: field(p, 'value'),
                tooltipItems: field(p, 'tooltipItems') || [],
                tooltipHeader: field(p, 'tooltipHeader') || '',
                tooltipValueLabel: field(p, 'tooltipValueLabel') || '',
                tooltipItemsHeader: field(p, 'tooltipItemsHeader') || ''
            }));
            const colors = palette && palette.length ? palette : ['#4f8df5'];

            const options = {
                chart: { type: 'bar', height: '100%', width: '100%', toolbar: { show: false }, animations: { enabled: false }, background: 'transparent' },
                theme: { mode: 'dark' },
                series: [{ name: points.length ? points[0].tooltipValueLabel : '', data: points.map(p => p.value) }],
                colors: colors,
                plotOptions: { bar: { distributed: true, columnWidth: '90%', borderRadius: 2 } },
                legend: { show: false },
                dataLabels: { enabled: false },
                title: { text: title || undefined, align: 'center' },
                xaxis: {
                    categories: points.map(p => p.index),
                    title: { text: xAxisTitle || undefined },
                    labels: { rotate: -45, hideOverlappingLabels: true }
                },
                yaxis: { title: { text: yAxisTitle || undefined }, tickAmount: Math.max(1, Math.min(5, Math.max(0, ...points.map(p => p.value)))), labels: { formatter: v => Math.round(v) } },
                grid: { borderColor: 'rgba(255,255,255,0.08)' },
                annotations: {
                    xaxis: (annotations || []).map(a => ({
                        x: field(a, 'index'),
                        borderColor: field(a, 'color') || '#FF4560',
                        label: { text: field(a, 'text') || '', style: { background: field(a, 'color') || '#FF4560', color: '#fff' } }
                    }))
                },
                tooltip: {
                    custom: ({ dataPointIndex }) => {
                        const p = points[dataPointIndex];
                        if (!p) return '';
                        const items = p.tooltipItems.length
                            ? `<div class="int-dist-tooltip__items-header">${escapeHtml(p.tooltipItemsHeader)}</div>` +
                              p.tooltipItems.map(i => `<div>${escapeHtml(i)}</div>`).join('')
                            : '';
                        return `<div class="int-dist-tooltip"><div class="int-dist-tooltip__header">${escapeHtml(p.tooltipHeader)}</div>` +
                            `<div>${escapeHtml(p.tooltipValueLabel)}: <b>${escapeHtml(p.value)}</b></div>${items}</div>`;
                    }
                }
            };

            const chart = new window.ApexCharts(element, options);
            chart.render();
            return {
                dispose() {
                    try { chart.destroy(); } catch (e) { /* already gone */ }
                }
            };
        }
    };
})();
