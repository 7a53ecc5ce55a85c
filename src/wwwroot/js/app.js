// Globals that the app's C# calls through IJSRuntime (the modules in this folder are imported on demand).
(function () {
    'use strict';

    // Clarity cannot be loaded here: the consent choice is only recorded.
    window.clarityConsentManager = {
        preferences: null,
        applyPreferences: function (analyticsEnabled, hasResponded) {
            this.preferences = { analyticsEnabled: !!analyticsEnabled, hasResponded: !!hasResponded };
        }
    };

    window.errorReporting = {
        endpoint: null,
        initialize: function (url) {
            this.endpoint = url;
            window.addEventListener('error', e => this.reportError(e.message, e.error && e.error.stack, 'window_error', 'unhandled_js_error'));
        },
        reportError: function (message, stack, source, kind) {
            if (!this.endpoint) return;
            fetch(this.endpoint, {
                method: 'POST',
                headers: { 'Content-Type': 'application/json' },
                body: JSON.stringify({ message: message, stack: stack, source: source, kind: kind, url: location.href })
            }).catch(() => { });
        }
    };

    window.getCssVariableValue = name => getComputedStyle(document.documentElement).getPropertyValue(name).trim();

    window.fetchJson = async url => (await fetch(url)).text();

    window.scrollToTop = id => { const el = document.getElementById(id); if (el) el.scrollTo({ top: 0, left: 0, behavior: 'smooth' }); };
    window.scrollToElement = id => { const el = document.getElementById(id); if (el) el.scrollIntoView({ behavior: 'smooth', block: 'nearest', inline: 'center' }); };
    window.attachWheelListenerToContainer = id => {
        const el = document.getElementById(id);
        if (!el || el.dataset.wheelAttached) return;
        el.dataset.wheelAttached = '1';
        el.addEventListener('wheel', e => { if (e.deltaY !== 0) { el.scrollLeft += e.deltaY; e.preventDefault(); } }, { passive: false });
    };

    const popovers = {};
    window.registerMobilePopover = (id, container, dotNetRef) => {
        const handler = e => { if (container && !container.contains(e.target)) dotNetRef.invokeMethodAsync('OnOutsideClickAsync'); };
        popovers[id] = handler;
        document.addEventListener('click', handler, true);
    };
    window.unregisterMobilePopover = id => { if (popovers[id]) { document.removeEventListener('click', popovers[id], true); delete popovers[id]; } };

    window.homeCarouselScroll = (trackId, direction) => {
        const el = document.getElementById(trackId);
        if (el) el.scrollBy({ left: direction * el.clientWidth, behavior: 'smooth' });
    };
    window.homeCarouselGetScrollState = trackId => {
        const el = document.getElementById(trackId);
        return el ? [Math.round(el.scrollLeft), Math.round(el.clientWidth), Math.round(el.scrollWidth)] : [0, 0, 0];
    };

    window.scrollToAndHighlight = (id, cssClass, ms) => {
        const el = document.getElementById(id);
        if (!el) return;
        el.scrollIntoView({ behavior: 'smooth', block: 'center' });
        el.classList.add(cssClass);
        setTimeout(() => el.classList.remove(cssClass), ms);
    };

    window.attachIntersectionsHeaderScrollSync = (matrix, header) => {
        if (!matrix || !header || matrix.dataset.scrollSync) return;
        matrix.dataset.scrollSync = '1';
        matrix.addEventListener('scroll', () => { header.scrollLeft = matrix.scrollLeft; });
    };

    window.topNOverlay = {
        update: (root, panel) => {
            if (!root || !panel) return;
            const r = root.getBoundingClientRect();
            panel.style.maxWidth = Math.max(200, window.innerWidth - r.left - 16) + 'px';
        }
    };

    window.wayforpay = {
        submitForm: (actionUrl, fields) => {
            const form = document.createElement('form');
            form.method = 'POST';
            form.action = actionUrl;
            form.style.display = 'none';
            Object.keys(fields).forEach(k => {
                const input = document.createElement('input');
                input.type = 'hidden';
                input.name = k;
                input.value = fields[k];
                form.appendChild(input);
            });
            document.body.appendChild(form);
            form.submit();
        }
    };

    window.pwShare = {
        copy: async url => {
            try { await navigator.clipboard.writeText(url); return true; } catch { return false; }
        }
    };
})();
