// Chart services of the site, imported once by ClientScriptLoader.EnsureChartRuntimeAsync. The C#
// components call window.<Name>ChartService.createChart(...) and keep the returned chart object
// (an ApexCharts instance, with destroy()). All draw with window.ApexCharts (lib/apexcharts.min.js).
// IntDataDistributedChartService lives in its own file.

const fontFamily = 'inherit';

function target(chartId) {
    return typeof chartId === 'string' ? document.getElementById(chartId) : null;
}

/** A stand-in chart object for a missing element or library, so callers can still destroy it. */
function nullChart() {
    return { destroy() { }, updateOptions() { }, updateSeries() { } };
}

/** Drops undefined values, which would replace ApexCharts' defaults with nothing. */
function clean(value) {
    if (Array.isArray(value)) return value.map(clean);
    if (value && typeof value === 'object' && Object.getPrototypeOf(value) === Object.prototype) {
        const out = {};
        for (const [k, v] of Object.entries(value)) {
            if (v !== undefined) out[k] = clean(v);
        }
        return out;
    }
    return value;
}

function render(chartId, options) {
    options = clean(options);
    const el = target(chartId);
    if (!el || typeof window.ApexCharts !== 'function') {
        return nullChart();
    }
    el.innerHTML = '';
    const chart = new window.ApexCharts(el, options);
    chart.render().catch(err => console.warn('chart render failed', chartId, err));
    return chart;
}

/** The components' light text and legends are meant for the site's dark page, so no chart paints a background of its own
 *  and text a component gives no colour takes the page's. */
function baseChart(type, extra) {
    return Object.assign({
        type,
        background: 'transparent',
        foreColor: getComputedStyle(document.body).color,
        fontFamily,
        toolbar: { show: false },
        animations: { enabled: false },
    }, extra || {});
}

function titleOf(text, theme, center) {
    return text ? {
        text,
        align: center === false ? 'left' : 'center',
        style: { color: (theme && (theme.text || theme.titleColor || theme.textColor)) || undefined, fontWeight: 600 },
    } : undefined;
}

function textColor(theme) {
    return (theme && (theme.text || theme.labelsColor || theme.textColor || theme.labelColor)) || undefined;
}

function nonEmpty(colors) {
    return Array.isArray(colors) && colors.length > 0 ? colors : undefined;
}

// ---- Pie / Polar area ----
// Both fill the component's square box, and their callers draw the legend beside it
// (ChartLegendComponent, a legend row), so the chart shows none of its own.
window.PieChartService = {
    createChart(chartId, values, labels, theme, title, colors) {
        return render(chartId, {
            chart: baseChart('pie', { height: target(chartId)?.clientHeight || 260 }),
            series: values || [],
            labels: labels || [],
            colors: nonEmpty(colors),
            title: titleOf(title, theme),
            legend: { show: false },
            stroke: { colors: [theme && theme.border || '#fff'] },
            tooltip: { theme: 'dark' },
        });
    },
    updateChart(chart, values, labels, colors) {
        if (!chart || typeof chart.updateOptions !== 'function') return;
        chart.updateOptions({ series: values || [], labels: labels || [], colors: nonEmpty(colors) });
    },
};

window.PolarAreaChartService = {
    createChart(chartId, values, labels, theme, title, colors) {
        return render(chartId, {
            chart: baseChart('polarArea', { height: target(chartId)?.clientHeight || 280 }),
            series: values || [],
            labels: labels || [],
            colors: nonEmpty(colors),
            title: titleOf(title, theme),
            fill: { opacity: 0.85 },
            stroke: { colors: [theme && theme.border || '#fff'] },
            yaxis: { show: false },
            legend: { show: false },
            plotOptions: { polarArea: { rings: { strokeWidth: 0 }, spokes: { strokeWidth: 0 } } },
        });
    },
};

// ---- Radial bars: a main value and additional ones ----
function radialOptions(chartId, mainValue, mainLabel, additionalValues, additionalLabels, theme, title, colors, dashSize, valueSuffix, semicircle) {
    const series = [mainValue].concat(additionalValues || []).map(v => Math.round((v || 0) * 100) / 100);
    const labels = [mainLabel].concat(additionalLabels || []);
    const suffix = valueSuffix == null ? '%' : valueSuffix;
    return {
        // Height follows the component's square box, so the legend stays inside it.
        chart: baseChart('radialBar', { height: semicircle ? 240 : (target(chartId)?.clientHeight || 300) }),
        series,
        labels,
        colors,
        title: titleOf(title, theme),
        plotOptions: {
            radialBar: {
                startAngle: semicircle ? -90 : 0,
                endAngle: semicircle ? 90 : 360,
                hollow: { size: '35%' },
                track: { background: theme && theme.border || undefined, margin: 1 },
                dataLabels: {
                    name: { color: textColor(theme) },
                    value: { color: textColor(theme), formatter: v => `${v}${suffix}` },
                    total: { show: true, label: mainLabel, color: textColor(theme), formatter: () => `${series[0]}${suffix}` },
                },
            },
        },
        stroke: { dashArray: dashSize || 0 },
        legend: { show: series.length > 1, position: 'bottom', labels: { colors: textColor(theme) } },
    };
}

window.RadialChartService = {
    createChart(chartId, mainValue, mainLabel, additionalValues, additionalLabels, theme, title, mainColor1, mainColor2, dashSize, additionalColors, valueSuffix) {
        const colors = [mainColor1 || '#008FFB'].concat(additionalColors || []);
        const options = radialOptions(chartId, mainValue, mainLabel, additionalValues, additionalLabels, theme, title, colors, dashSize, valueSuffix, false);
        if (mainColor2) {
            options.fill = { type: 'gradient', gradient: { shade: 'dark', type: 'horizontal', gradientToColors: [mainColor2].concat(additionalColors || []), stops: [0, 100] } };
        }
        return render(chartId, options);
    },
};

window.RainbowChartService = {
    createChart(chartId, mainValue, mainLabel, additionalValues, additionalLabels, theme, title, mainColor, dashSize, additionalColors) {
        const colors = [mainColor || '#008FFB'].concat(additionalColors || []);
        return render(chartId, radialOptions(chartId, mainValue, mainLabel, additionalValues, additionalLabels, theme, title, colors, dashSize, '%', true));
    },
};

// ---- Radar: the 12-argument form (single or dual series) and the old 6-argument form ----
window.RadarChartService = {
    createChart(chartId, series, categories, a4, a5, a6, a7, a8, a9, a10, a11, a12) {
        if (a4 && !Array.isArray(a4) && typeof a4 === 'object') {
            // Old form: (chartId, series, categories, theme {backgroundColor,titleColor,labelsColor,legendColor}, title, seriesColors)
            const theme = a4;
            return render(chartId, {
                chart: baseChart('radar', { height: 320 }),
                series: series || [],
                xaxis: { categories: categories || [], labels: { style: { colors: theme.labelsColor ? (categories || []).map(() => theme.labelsColor) : undefined } } },
                yaxis: { show: false, min: 0, max: 100 },
                colors: nonEmpty(a6),
                title: titleOf(a5, { text: theme.titleColor }),
                legend: { labels: { colors: theme.legendColor } },
                markers: { size: 3 },
            });
        }

        const longCategories = a4 || categories || [];
        const tooltipFormat = a5 || '{0}';
        const negativeFormat = a6 || tooltipFormat;
        const theme = a7 || {};
        const title = a8;
        const seriesColors = nonEmpty(a9);
        const labelColors = nonEmpty(a10);
        const largeLayout = !!a11;
        const mobileLayout = !!a12;
        const labelColor = theme.labelColor || theme.text || theme.textColor;
        const format = (v) => {
            const n = Math.round((v || 0) * 100) / 100;
            return (n < 0 ? negativeFormat : tooltipFormat).replace('{0}', n);
        };
        return render(chartId, {
            // No taller than the component's square box is wide, so the labels stay inside it.
            chart: baseChart('radar', { height: Math.min(mobileLayout ? 280 : (largeLayout ? 420 : 340), target(chartId)?.clientWidth || Infinity) }),
            series: (series || []).map(s => ({ name: s.name, data: (s.data || []).map(v => Math.round((v || 0) * 100) / 100) })),
            xaxis: {
                categories: categories || [],
                labels: { style: { colors: labelColors || (labelColor ? (categories || []).map(() => labelColor) : undefined), fontSize: mobileLayout ? '10px' : '12px' } },
            },
            yaxis: { show: false },
            colors: seriesColors,
            title: titleOf(title, { text: theme.textColor || theme.text }),
            legend: { show: (series || []).length > 1, labels: { colors: theme.textColor || theme.text } },
            markers: { size: 3 },
            fill: { opacity: 0.25 },
            tooltip: {
                theme: 'dark',
                x: { formatter: (v, o) => (o && longCategories[o.dataPointIndex]) || v },
                y: { formatter: format },
            },
        });
    },
};

// ---- Elo area chart ----
window.EloAreaChartService = {
    createChart(chartId, points, title, xAxisTitle, yAxisTitle) {
        const data = (points || []).map(p => ({ x: new Date(p.date).getTime(), y: Math.round(p.rating), meta: p }));
        return render(chartId, {
            chart: baseChart('area', { height: '100%', zoom: { enabled: false } }),
            series: [{ name: 'Эло', data }],
            dataLabels: { enabled: false },
            stroke: { curve: 'straight', width: 2 },
            fill: { type: 'gradient', gradient: { opacityFrom: 0.45, opacityTo: 0.05 } },
            title: titleOf(title),
            xaxis: { type: 'datetime', title: { text: xAxisTitle || undefined } },
            yaxis: { title: { text: yAxisTitle || undefined }, labels: { formatter: v => Math.round(v) } },
            markers: { size: 3 },
            tooltip: {
                theme: 'dark',
                x: { format: 'dd.MM.yyyy' },
                y: {
                    formatter: (v, o) => {
                        const p = o && data[o.dataPointIndex] && data[o.dataPointIndex].meta;
                        if (!p) return v;
                        const diff = Math.round((p.eloDiff || 0) * 10) / 10;
                        return `${v} (${diff >= 0 ? '+' : ''}${diff}) — ${p.tournamentName || ''}, место ${p.place || '—'}`;
                    },
                },
            },
        });
    },
};

// ---- Bars and donut ----
window.CategoryBarChartService = {
    createChart(chartId, categories, values, seriesColor, title, dataLabelMode, totalValue, xAxisTitle, yAxisTitle, showYAxisLabels, centerTitle) {
        const total = totalValue || (values || []).reduce((a, b) => a + (b || 0), 0);
        const percent = v => total ? Math.round(1000 * v / total) / 10 : 0;
        const label = v => dataLabelMode === 'PercentageOfTotal' ? `${percent(v)}%`
            : dataLabelMode === 'CountAndPercentageOfTotal' ? `${v} (${percent(v)}%)` : `${v}`;
        return render(chartId, {
            chart: baseChart('bar', { height: 280 }),
            series: [{ name: title || '', data: values || [] }],
            colors: seriesColor ? [seriesColor] : undefined,
            title: titleOf(title, null, centerTitle),
            dataLabels: { enabled: true, formatter: label },
            xaxis: { categories: categories || [], title: { text: xAxisTitle || undefined } },
            yaxis: { labels: { show: showYAxisLabels !== false }, title: { text: yAxisTitle || undefined } },
            plotOptions: { bar: { borderRadius: 3, columnWidth: '60%' } },
            tooltip: { theme: 'dark', y: { formatter: label } },
        });
    },
};

window.DonutChartService = {
    createChart(chartId, values, labels, title, colors, centerTitle) {
        return render(chartId, {
            chart: baseChart('donut', { height: 260 }),
            series: values || [],
            labels: labels || [],
            colors: nonEmpty(colors),
            title: titleOf(title, null, centerTitle),
            legend: { position: 'bottom' },
            tooltip: { theme: 'dark' },
        });
    },
};

// ---- Monthly bar / line charts with annotations ----
function monthlyAnnotations(annotations) {
    return {
        xaxis: (annotations || []).map(a => ({
            x: new Date(a.date).getTime(),
            borderColor: a.color || '#FF4560',
            label: { text: a.text || '', style: { background: a.color || '#FF4560', color: '#fff' } },
        })),
    };
}

window.MonthlyBarChartService = {
    createChart(chartId, points, seriesColor, title, _unused, annotations, xAxisTitle, yAxisTitle) {
        return render(chartId, {
            chart: baseChart('bar', { height: 300 }),
            series: [{ name: title || '', data: (points || []).map(p => ({ x: new Date(p.date).getTime(), y: p.value })) }],
            colors: seriesColor ? [seriesColor] : undefined,
            title: titleOf(title),
            dataLabels: { enabled: false },
            annotations: monthlyAnnotations(annotations),
            xaxis: { type: 'datetime', title: { text: xAxisTitle || undefined } },
            yaxis: { title: { text: yAxisTitle || undefined } },
            tooltip: { theme: 'dark', x: { format: 'MMM yyyy' } },
        });
    },
};

window.MonthlyLineChartService = {
    createChart(chartId, points, seriesName, seriesColor, title, _unused, annotations, xAxisTitle, yAxisTitle) {
        return render(chartId, {
            chart: baseChart('line', { height: 300, zoom: { enabled: false } }),
            series: [{ name: seriesName || '', data: (points || []).map(p => ({ x: new Date(p.date).getTime(), y: p.value })) }],
            colors: seriesColor ? [seriesColor] : undefined,
            title: titleOf(title),
            stroke: { width: 2, curve: 'smooth' },
            dataLabels: { enabled: false },
            annotations: monthlyAnnotations(annotations),
            xaxis: { type: 'datetime', title: { text: xAxisTitle || undefined } },
            yaxis: { title: { text: yAxisTitle || undefined } },
            tooltip: { theme: 'dark', x: { format: 'MMM yyyy' } },
        });
    },
};

export { };
