using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>Knows the windows under it, open or not, and runs calls queued until they close.</summary>
    public class GUIManager : MonoBehaviour
    {
        public static GUIManager Instance { get; private set; }

        private WindowBase[] windows;
        private readonly List<Func<bool>> queue = new List<Func<bool>>();

        void Awake()
        {
            Instance = this;
            windows = GetComponentsInChildren<WindowBase>(true);
        }

        public T GetWindow<T>() where T : WindowBase
        {
            foreach (WindowBase window in windows)
            {
                if (window is T)
                    return (T)window;
            }
            return null;
        }

        // Whether an open window is left once each kind whose flag is true is left out.
        public bool AnyWindowsOpened(bool _skipManualCloseOnly, bool _skipNoCloseallOnOpen, bool _skipHideDarkBack, bool _skipTransparentBack)
        {
            foreach (WindowBase window in windows)
            {
                WindowBase.WindowSettings settings = window.settings;
                if (!window.gameObject.activeSelf
                    || (_skipManualCloseOnly && settings.IsManualCloseOnly())
                    || (_skipNoCloseallOnOpen && settings.IsNoCloseallOnOpen())
                    || (_skipHideDarkBack && settings.IsHideDarkBack())
                    || (_skipTransparentBack && settings.IsTransparentBack()))
                    continue;
                return true;
            }
            return false;
        }

        // ManualCloseOnly windows are closed only when forced; a window may still refuse.
        public void CloseAllWindows(bool _force)
        {
            foreach (WindowBase window in windows)
            {
                if (window.gameObject.activeSelf && (_force || !window.settings.IsManualCloseOnly()))
                    window.Close();
            }
        }

        // Runs the action once, on the first frame where no window of the counted kinds is open.
        public void CallInQueue(Action _action, bool _skipManualCloseOnly, bool _skipNoCloseallOnOpen, bool _skipHideDarkBack, bool _skipTransparentBack)
        {
            queue.Add(() => {
                if (AnyWindowsOpened(_skipManualCloseOnly, _skipNoCloseallOnOpen, _skipHideDarkBack, _skipTransparentBack))
                    return false;
                _action.Execute();
                return true;
            });
        }

        void Update()
        {
            foreach (Func<bool> call in queue.ToArray())
            {
                if (call())
                    queue.Remove(call);
            }
        }
    }
}
