// Stand-in for Unity's Input (engine stand-in): mouse, keys and touches fed by the host, turned into Down/Up and touch phases once per frame; the first touch also drives the mouse, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 _mousePosition;
        static readonly bool[] _mouseHeld = new bool[3];
        static readonly bool[] _mousePrev = new bool[3];
        static readonly bool[] _mouseDown = new bool[3];
        static readonly bool[] _mouseUp = new bool[3];

        static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysPrev = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        static readonly List<Touch> _hostTouches = new List<Touch>();
        static readonly Dictionary<int, Touch> _lastTouches = new Dictionary<int, Touch>();
        static Touch[] _touches = new Touch[0];
        static bool _fingerHeld;

        public static Vector3 mousePosition { get { return _mousePosition; } }

        public static bool GetMouseButton(int button) { return _mouseHeld[button] || (button == 0 && _fingerHeld); }
        public static bool GetMouseButtonDown(int button) { return _mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return _mouseUp[button]; }

        public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }

        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        // The device's abilities, settable by the host (an Android phone: touch, no pressure).
        public static bool touchPressureSupported { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        // Host setters: the state held from now on; Down/Up and touch phases follow at the next frame.
        public static void SetMousePosition(Vector3 position) { _mousePosition = position; }
        public static void SetMouseButton(int button, bool held) { _mouseHeld[button] = held; }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) _keysHeld.Add(key);
            else _keysHeld.Remove(key);
        }

        // The fingers now on the screen (fingerId, position, pressure...); phases are worked out per frame.
        public static void SetTouches(params Touch[] fingers)
        {
            _hostTouches.Clear();
            _hostTouches.AddRange(fingers);
        }

        public static void ClearTouches() { _hostTouches.Clear(); }

        // Called by the engine at the start of each frame.
        internal static void BeginFrame()
        {
            _keysUp.Clear();
            foreach (var k in _keysPrev) if (!_keysHeld.Contains(k)) _keysUp.Add(k);
            _keysPrev.Clear();
            _keysPrev.UnionWith(_keysHeld);

            var now = new List<Touch>();
            var present = new HashSet<int>();
            foreach (var finger in _hostTouches)
            {
                present.Add(finger.fingerId);
                Touch t = finger;
                Touch prev;
                if (_lastTouches.TryGetValue(finger.fingerId, out prev) && prev.phase != TouchPhase.Ended)
                    t.phase = t.position == prev.position ? TouchPhase.Stationary : TouchPhase.Moved;
                else
                    t.phase = TouchPhase.Began;
                now.Add(t);
            }
            foreach (var prev in _lastTouches.Values)
            {
                if (present.Contains(prev.fingerId) || prev.phase == TouchPhase.Ended) continue;
                Touch t = prev;
                t.phase = TouchPhase.Ended;
                now.Add(t);
            }

            _lastTouches.Clear();
            foreach (var t in now) _lastTouches[t.fingerId] = t;
            _touches = now.ToArray();

            // As on the phone (Unity's simulateMouseWithTouches, on by default): the first finger is also mouse button 0 at its position.
            _fingerHeld = false;
            if (_touches.Length > 0)
            {
                _mousePosition = _touches[0].position;
                _fingerHeld = _touches[0].phase != TouchPhase.Ended;
            }
            for (int i = 0; i < _mouseHeld.Length; i++)
            {
                bool held = _mouseHeld[i] || (i == 0 && _fingerHeld);
                _mouseDown[i] = held && !_mousePrev[i];
                _mouseUp[i] = !held && _mousePrev[i];
                _mousePrev[i] = held;
            }
        }

        internal static void Reset()
        {
            _mousePosition = Vector3.zero;
            for (int i = 0; i < _mouseHeld.Length; i++)
            {
                _mouseHeld[i] = _mousePrev[i] = _mouseDown[i] = _mouseUp[i] = false;
            }
            _keysHeld.Clear();
            _keysPrev.Clear();
            _keysUp.Clear();
            _hostTouches.Clear();
            _lastTouches.Clear();
            _touches = new Touch[0];
            _fingerHeld = false;
            touchPressureSupported = false;
        }
    }
}
