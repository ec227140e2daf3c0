// Keeps a list's scroll position while a task's details are open, one position per page.
window.scrollHelper = {
    saveScrollPosition: function () {
        sessionStorage.setItem("scroll:" + location.pathname, String(window.scrollY));
    },
    restoreScrollPosition: function () {
        window.scrollTo(0, Number(sessionStorage.getItem("scroll:" + location.pathname) || 0));
    },
    scrollToTop: function () {
        window.scrollTo(0, 0);
    }
};
