// For a page shown on a display: <script src="/daldetix.js"></script>, then
//   DaldeTix.onState(function (values) { ... })        the display variables, on every change
//   DaldeTix.onMessage(function (name, value) { ... })  a message a rule sent to this display
//   DaldeTix.report(name, value)                        an event for the rules
(function () {
  var stateHandlers = [];
  var messageHandlers = [];
  var api = {
    values: {},
    onState: function (handler) { stateHandlers.push(handler); handler(api.values); },
    onMessage: function (handler) { messageHandlers.push(handler); },
    report: function (name, value) {
      post({ daldetix: 'event', name: String(name), value: value === undefined ? '' : String(value) });
    }
  };
  function post(message) {
    if (window.parent !== window) window.parent.postMessage(message, location.origin);
  }
  window.addEventListener('message', function (e) {
    if (e.origin !== location.origin || !e.data) return;
    if (e.data.daldetix === 'state') {
      api.values = e.data.values || {};
      stateHandlers.forEach(function (h) { h(api.values); });
    }
    if (e.data.daldetix === 'message') messageHandlers.forEach(function (h) { h(e.data.name, e.data.value); });
  });
  window.DaldeTix = api;
  post({ daldetix: 'ready' });
})();
