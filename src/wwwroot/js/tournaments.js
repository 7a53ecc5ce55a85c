// Tournaments page (/tournaments) scripts: the map of tournament cities and the desktop pane
// resizing. The map has no tiles (no network here): each city is one clickable bubble placed by
// its rough coordinates on a plain SVG, online tournaments get one bubble of their own, and the
// chosen city's tournaments are listed under the map. Clicks call back the .NET methods passed to
// setOnCityClick / setOnTournamentClick (TournamentsNewMap.razor.cs).
(function () {
    'use strict';

    var SVG_NS = 'http://www.w3.org/2000/svg';
    var WIDTH = 640, HEIGHT = 400;
    // Rough [longitude, latitude] of the cities the seed knows (CalnoLix.Utils.Cities codes).
    var CITY_COORDS = {
        100: [30.5, 50.45], 101: [36.23, 49.99], 102: [30.73, 46.48], 103: [35.05, 48.46], 104: [24.03, 49.84],
        200: [21.01, 52.23], 201: [13.4, 52.52], 202: [14.42, 50.08], 203: [25.28, 54.69], 204: [24.1, 56.95],
        300: [-74.0, 40.71], 301: [-79.38, 43.65], 400: [76.95, 43.24], 401: [69.24, 41.3],
        500: [44.79, 41.72], 501: [44.51, 40.18], 502: [49.87, 40.41], 600: [34.78, 32.08]
    };
    var ORG_COLORS = { 1: '#e53935', 2: '#1e88e5', 3: '#8e24aa', 4: '#43a047', 5: '#fb8c00', 6: '#00897b', 7: '#6d4c41' };

    function container() { return document.getElementById('tn-map-container'); }

    function el(name, attrs, parent) {
        var node = document.createElementNS(SVG_NS, name);
        Object.keys(attrs || {}).forEach(function (k) { node.setAttribute(k, attrs[k]); });
        if (parent) parent.appendChild(node);
        return node;
    }

    function mainOrg(breakdown) {
        var best = null, bestCount = -1;
        Object.keys(breakdown || {}).forEach(function (org) {
            if (breakdown[org] > bestCount) { best = org; bestCount = breakdown[org]; }
        });
        return best;
    }

    // Projects the cities' coordinates onto the drawing, scaled to the bounds of the cities shown.
    function layout(cities) {
        var known = cities.filter(function (c) { return CITY_COORDS[c.cityCode]; });
        var lons = known.map(function (c) { return CITY_COORDS[c.cityCode][0]; });
        var lats = known.map(function (c) { return CITY_COORDS[c.cityCode][1]; });
        var minLon = Math.min.apply(null, lons.concat([20])), maxLon = Math.max.apply(null, lons.concat([40]));
        var minLat = Math.min.apply(null, lats.concat([45])), maxLat = Math.max.apply(null, lats.concat([55]));
        var pad = 60, unknownIndex = 0;
        return cities.map(function (c) {
            var coords = CITY_COORDS[c.cityCode];
            var x, y;
            if (coords) {
                x = pad + (coords[0] - minLon) / (maxLon - minLon || 1) * (WIDTH - 2 * pad - 100);
                y = pad + (maxLat - coords[1]) / (maxLat - minLat || 1) * (HEIGHT - 2 * pad);
            } else {
                x = pad + (unknownIndex % 6) * 70;
                y = HEIGHT - 25;
                unknownIndex++;
            }
            return { city: c, x: x, y: y };
        });
    }

    function TournamentsMap() {
        this.cityCallback = null;
        this.tournamentCallback = null;
        this.cities = [];
        this.online = null;
        this.selectedCityCode = null;
        this.listed = null;
    }

    TournamentsMap.prototype.setOnCityClick = function (dotNetRef, methodName) {
        this.cityCallback = { ref: dotNetRef, method: methodName };
    };

    TournamentsMap.prototype.setOnTournamentClick = function (dotNetRef, methodName) {
        this.tournamentCallback = { ref: dotNetRef, method: methodName };
    };

    TournamentsMap.prototype.updateData = function (cities, selectedCityCode, online) {
        this.cities = cities || [];
        this.selectedCityCode = selectedCityCode === undefined ? null : selectedCityCode;
        this.online = online || null;
        this.render();
    };

    TournamentsMap.prototype.showCityTournaments = function (cityCode, tournaments) {
        this.selectedCityCode = cityCode;
        this.listed = { cityCode: cityCode, tournaments: tournaments || [] };
        this.render();
    };

    TournamentsMap.prototype.clickCity = function (cityCode) {
        // A second click on the chosen city clears the choice (0), which lists online tournaments.
        var code = this.selectedCityCode === cityCode ? 0 : cityCode;
        if (this.cityCallback) {
            this.cityCallback.ref.invokeMethodAsync(this.cityCallback.method, code);
        }
    };

    TournamentsMap.prototype.clickTournament = function (id) {
        if (this.tournamentCallback) {
            this.tournamentCallback.ref.invokeMethodAsync(this.tournamentCallback.method, id);
        }
    };

    TournamentsMap.prototype.bubble = function (svg, x, y, count, label, color, selected, onClick, extraClass) {
        var r = Math.min(34, 12 + Math.sqrt(count) * 6);
        var g = el('g', { 'class': 'tn-map__bubble' + (selected ? ' tn-map__bubble--selected' : '') + (extraClass ? ' ' + extraClass : ''),
            transform: 'translate(' + x.toFixed(1) + ',' + y.toFixed(1) + ')', tabindex: '0', role: 'button' }, svg);
        el('circle', { r: r, fill: color, 'fill-opacity': selected ? 0.95 : 0.75, stroke: selected ? '#000' : '#fff', 'stroke-width': selected ? 3 : 2 }, g);
        var countText = el('text', { 'text-anchor': 'middle', dy: '0.35em', 'class': 'tn-map__count' }, g);
        countText.textContent = String(count);
        var labelText = el('text', { 'text-anchor': 'middle', y: r + 14, 'class': 'tn-map__label' }, g);
        labelText.textContent = label;
        var title = el('title', {}, g);
        title.textContent = label + ': ' + count;
        g.addEventListener('click', onClick);
        g.addEventListener('keydown', function (e) { if (e.key === 'Enter') onClick(); });
    };

    TournamentsMap.prototype.render = function () {
        var root = container();
        if (!root) return;
        var self = this;
        root.innerHTML = '';

        var svg = el('svg', { viewBox: '0 0 ' + WIDTH + ' ' + HEIGHT, 'class': 'tn-map__svg', preserveAspectRatio: 'xMidYMid meet' }, root);
        el('rect', { x: 0, y: 0, width: WIDTH, height: HEIGHT, 'class': 'tn-map__background' }, svg);

        layout(this.cities).forEach(function (p) {
            var c = p.city;
            var color = ORG_COLORS[mainOrg(c.orgBreakdown)] || '#607d8b';
            self.bubble(svg, p.x, p.y, c.tournamentCount, c.cityName, color, self.selectedCityCode === c.cityCode,
                function () { self.clickCity(c.cityCode); });
        });

        if (this.online && this.online.tournamentCount > 0) {
            this.bubble(svg, WIDTH - 55, 55, this.online.tournamentCount, 'Онлайн', '#3949ab', this.selectedCityCode === 0,
                function () { self.clickCity(0); }, 'tn-map__bubble--online');
        }

        if (!this.cities.length && !(this.online && this.online.tournamentCount)) {
            var empty = el('text', { x: WIDTH / 2, y: HEIGHT / 2, 'text-anchor': 'middle', 'class': 'tn-map__label' }, svg);
            empty.textContent = 'Нет турниров по выбранным фильтрам';
        }

        if (this.listed) {
            var panel = document.createElement('div');
            panel.className = 'tn-map__list';
            var header = document.createElement('div');
            header.className = 'tn-map__list-header';
            var cityName = this.listed.cityCode === 0 ? 'Онлайн' : (this.cities.filter(function (c) {
                return c.cityCode === self.listed.cityCode;
            })[0] || {}).cityName || '';
            header.textContent = cityName + ' — турниров: ' + this.listed.tournaments.length;
            panel.appendChild(header);
            this.listed.tournaments.forEach(function (t) {
                var item = document.createElement('button');
                item.type = 'button';
                item.className = 'tn-map__list-item';
                item.setAttribute('data-tournament-id', t.id);
                item.textContent = t.name + (t.date ? ' · ' + t.date.split('-').reverse().join('.') : '') + (t.members ? ' · ' + t.members + ' уч.' : '');
                item.style.borderLeftColor = ORG_COLORS[t.org] || '#607d8b';
                item.addEventListener('click', function () { self.clickTournament(t.id); });
                panel.appendChild(item);
            });
            root.appendChild(panel);
        }
    };

    window.tournamentsMap = new TournamentsMap();

    // Drag-resizes the sidebar and the centre column of the desktop layout within the given pixel
    // bounds and keeps the widths in localStorage under the given keys.
    window.tournamentsDesktopResize = {
        init: function (layoutEl, leftHandle, rightHandle, sideMin, sideMax, sideKey, centerMin, centerMax, centerKey) {
            if (!layoutEl) return;
            var sidebar = layoutEl.querySelector('.tn-sidebar');
            var center = layoutEl.querySelector('.tn-center');
            function clamp(v, min, max) { return Math.max(min, Math.min(max, v)); }
            function apply(pane, width) { if (pane) { pane.style.flex = '0 0 ' + width + 'px'; pane.style.width = width + 'px'; } }
            function restore(pane, key, min, max) {
                var saved = parseFloat(localStorage.getItem(key));
                if (!isNaN(saved)) apply(pane, clamp(saved, min, max));
            }
            restore(sidebar, sideKey, sideMin, sideMax);
            restore(center, centerKey, centerMin, centerMax);

            function drag(handle, pane, key, min, max) {
                if (!handle || !pane) return;
                handle.addEventListener('mousedown', function (e) {
                    e.preventDefault();
                    var startX = e.clientX, startWidth = pane.getBoundingClientRect().width;
                    function move(ev) { apply(pane, clamp(startWidth + ev.clientX - startX, min, max)); }
                    function up() {
                        document.removeEventListener('mousemove', move);
                        document.removeEventListener('mouseup', up);
                        localStorage.setItem(key, String(Math.round(pane.getBoundingClientRect().width)));
                    }
                    document.addEventListener('mousemove', move);
                    document.addEventListener('mouseup', up);
                });
            }
            drag(leftHandle, sidebar, sideKey, sideMin, sideMax);
            drag(rightHandle, center, centerKey, centerMin, centerMax);
        }
    };
})();
