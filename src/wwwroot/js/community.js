// Community pages (quiz, pairwise polls, tier lists): the globals their components call.
(function () {
    // Drag-to-pan for the pairwise bracket (the canvas itself is zoomed with CSS `zoom`).
    window.pwBracketPan = {
        enable: function (viewport) {
            if (!viewport || viewport.__pwPan) return;
            viewport.__pwPan = true;
            var start = null;
            viewport.style.cursor = 'grab';
            viewport.addEventListener('pointerdown', function (e) {
                if (e.button !== 0) return;
                start = { x: e.clientX, y: e.clientY, left: viewport.scrollLeft, top: viewport.scrollTop, id: e.pointerId };
                viewport.style.cursor = 'grabbing';
            });
            window.addEventListener('pointermove', function (e) {
                if (!start || e.pointerId !== start.id) return;
                viewport.scrollLeft = start.left - (e.clientX - start.x);
                viewport.scrollTop = start.top - (e.clientY - start.y);
            });
            window.addEventListener('pointerup', function () {
                start = null;
                viewport.style.cursor = 'grab';
            });
        }
    };

    // Tier list: drag a .tierlist-chip[data-player] onto a [data-zone] (a tier order or "tray");
    // the chip under the pointer in that zone, if any, is the one it goes before.
    window.tierListDrag = {
        init: function (dotNetRef) {
            // One board at a time: a later init only swaps the .NET reference.
            window.tierListDrag.ref = dotNetRef;
            if (window.tierListDrag.attached) return;
            window.tierListDrag.attached = true;
            var drag = null;

            function chipAt(x, y, except) {
                var el = document.elementFromPoint(x, y);
                var chip = el && el.closest('.tierlist-chip[data-player]');
                return chip && chip !== except ? chip : null;
            }

            function zoneAt(x, y) {
                var el = document.elementFromPoint(x, y);
                return el && el.closest('[data-zone]');
            }

            document.addEventListener('pointerdown', function (e) {
                var chip = e.target.closest && e.target.closest('.tierlist-chip[data-player]');
                if (!chip || e.button !== 0) return;
                e.preventDefault();
                var rect = chip.getBoundingClientRect();
                var ghost = chip.cloneNode(true);
                ghost.classList.add('tierlist-chip--ghost');
                ghost.style.cssText = 'position:fixed;pointer-events:none;z-index:2000;opacity:.85;width:' + rect.width + 'px;left:' + rect.left + 'px;top:' + rect.top + 'px';
                document.body.appendChild(ghost);
                drag = { chip: chip, ghost: ghost, dx: e.clientX - rect.left, dy: e.clientY - rect.top };
                chip.classList.add('tierlist-chip--dragging');
            });

            document.addEventListener('pointermove', function (e) {
                if (!drag) return;
                drag.ghost.style.left = (e.clientX - drag.dx) + 'px';
                drag.ghost.style.top = (e.clientY - drag.dy) + 'px';
            });

            document.addEventListener('pointerup', function (e) {
                if (!drag) return;
                var d = drag;
                drag = null;
                d.ghost.remove();
                d.chip.classList.remove('tierlist-chip--dragging');
                var zone = zoneAt(e.clientX, e.clientY);
                if (!zone) return;
                var before = chipAt(e.clientX, e.clientY, d.chip);
                if (before && !zone.contains(before)) before = null;
                window.tierListDrag.ref.invokeMethodAsync('OnItemDropped',
                    parseInt(d.chip.getAttribute('data-player'), 10),
                    String(zone.getAttribute('data-zone')),
                    before ? parseInt(before.getAttribute('data-player'), 10) : null);
            });
        }
    };

    // Quiz editor, touch sorting: index of the .quiz-sort-item under clientY, else -1.
    window.quizSortTouch = {
        getItemIndexAtY: function (container, clientY) {
            if (!container) return -1;
            var items = container.querySelectorAll('.quiz-sort-item');
            for (var i = 0; i < items.length; i++) {
                var r = items[i].getBoundingClientRect();
                if (clientY >= r.top && clientY <= r.bottom) return i;
            }
            return -1;
        }
    };
})();
