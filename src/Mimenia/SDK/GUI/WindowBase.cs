/*
 * Open activates the window, shows the backdrop unless HideDarkBack is set, and then calls OnOpen.
 * Close asks TryClose, runs OnClose, deactivates the window, and fades the backdrop once no open
 * window that shows it remains. Subclasses add their behaviour through these three virtual hooks.
 */
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>A window is open while its GameObject is active, mostly over the backdrop.</summary>
    public class WindowBase : GUIElementBase
    {
        /// <summary>
        /// The values are bits, so flags combine: ManualCloseOnly | HideDarkBack is 5.
        /// </summary>
        [System.Flags]
        public enum WindowSettings
        {
            ManualCloseOnly = 1,
            NoCloseallOnOpen = 2,
            HideDarkBack = 4,
            TransparentBack = 8,
            VignetteBack = 16,
            HideMainUI = 32,
            CloseByAnyOpen = 64
        }

        public WindowSettings settings;

        public void Open()
        {
            gameObject.SetActive(true);
            if (!settings.IsHideDarkBack())
            {
                WindowBackground.Show(this, settings.IsTransparentBack());
            }
            OnOpen();
        }

        public void Close()
        {
            if (!TryClose())
                return;

            OnClose();
            // Deactivating before the check matters, because otherwise this window would count
            // itself as still open and the backdrop would stay.
            gameObject.SetActive(false);

            // The backdrop fades once no open window that shows it is left.
            if (!GUIManager.Instance.AnyWindowsOpened(false, false, true, false))
            {
                WindowBackground.Close();
            }
        }

        public virtual void OnOpen()
        {
        }

        public virtual void OnClose()
        {
        }

        protected virtual bool TryClose()
        {
            return true;
        }
    }
}
