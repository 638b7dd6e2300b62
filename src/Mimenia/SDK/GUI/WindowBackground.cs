/*
 * A full-screen backdrop image that fades between a translucent black shadow and full transparency
 * behind open windows. The static Show and Close calls go through the single Instance set in
 * Awake, so Awake must run before either is called. Show moves the backdrop next to a window so it
 * draws just beneath it. Close stops it catching clicks and fades it out, and the fade-finish
 * callback then hides the image. A click on the backdrop closes open windows or, while the
 * road-edit interface is active, is raised as MapClick. A helper class tests single window-setting
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK.GUI;

#pragma warning disable 0618

namespace Mimenia.SDK.GUI
{
    [RequireComponent(typeof(Image))]
    public class WindowBackground : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image backImage;

        [SerializeField] private TweenColor tweener;


        public delegate void MapClickHandler(Vector2 worldPoint);

        public event MapClickHandler MapClick;
        public static WindowBackground Instance { get; set; }
        private static Color shadow = new Color(0, 0, 0, 0.4f);
        private static Color transparent = new Color(0, 0, 0, 0);

        [System.Obsolete("Use Show( _window, isTransparent ) instead")]
		public static void Show(bool show, GUIElementBase window)
        {
		    // Show(false, w) closes whatever the window argument is; Show(true, w) uses the opaque
		    // shadow.
		    if (!show)
		    {
                Close();
                return;
		    }

		    Show(window, false);
		}

        [System.Obsolete("Use Show( _window, isTransparent ) instead")]
        public static void ShowTransparent(GUIElementBase window)
        {
            Show(window, true);
        }

        public static void Show(GUIElementBase _window, bool _isTransparent)
        {
            // A null window gives a null transform, which the instance Show handles by moving the
            // backdrop to the first sibling.
            Instance.Show(_window != null ? _window.transform as RectTransform : null, _isTransparent);
        }

        public static void Close()
        {
            // Raycasts stop at once so clicks pass through during the fade-out, while the image
            // stays enabled until OnTweenComplete sees a near-zero alpha.
            Instance.backImage.raycastTarget = false;

            TweenColor tweener = Instance.tweener;

            tweener.SetStartToCurrentValue();
            tweener.to = transparent;
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        private void Show(RectTransform _windowTransform, bool _isTransparent)
        {
	        backImage.enabled = true;
            backImage.raycastTarget = true;

            tweener.SetStartToCurrentValue();
            tweener.to = _isTransparent ? transparent : shadow;
            tweener.ResetToBeginning();
            tweener.PlayForward();

		    if (_windowTransform != null)
		    {
                // Moving the backdrop last before reading the window's index places it directly
                // before the window: with children [X, A, W, B], it becomes [A, W, B, X], W reads
                // index 1, and X goes to 1, giving [A, X, W, B]; reading W's index first would
                // give 2 and put X above W.
                transform.SetParent(_windowTransform.parent);
                transform.SetAsLastSibling();
                transform.SetSiblingIndex(_windowTransform.GetSiblingIndex());
		    }
		    else
		    {
		        // With no window, the backdrop becomes the first child of its current parent and
		        // draws beneath all siblings.
		        transform.SetSiblingIndex(0);
		    }
        }

        void Awake()
        {
            Instance = this;



            // The fade takes 0.25 seconds, and both ends start transparent so nothing shows until
            // Show sets a target.
            tweener.duration = 0.25f;
            tweener.onFinished.Add(new EventDelegate(OnTweenComplete));
            tweener.from = transparent;
            tweener.to = transparent;

            backImage.enabled = false;
            backImage.raycastTarget = false;
            backImage.color = transparent;
        }

            
        private void OnTweenComplete()
        {
            // A fade ending at alpha 0.01 or less disables the image, as after Close; a fade to
            // the 0.4 shadow leaves it enabled.
            if (backImage.color.a <= 0.01f)
            {
                backImage.enabled = false;
            }
        }



        public void OnPointerClick(PointerEventData _eventData)
        {
            if (UIRoadEditInterface.Instance == null || !UIRoadEditInterface.Instance.isActiveAndEnabled)
            {
                if (GUIManager.Instance.AnyWindowsOpened(true, false, true, true))
                {
                    GUIManager.Instance.CloseAllWindows(false);

                    // Close runs only if the second check finds nothing open, so the backdrop
                    // stays while any counted window remains.
                    if (!GUIManager.Instance.AnyWindowsOpened(true, false, true, true))
                    {
                        Close();
                    }
                }
            }
            else if (MapClick != null)
            {
                // Forwards the pointer's screen position from the event data.
                MapClick(_eventData.position);
            }
        }
    }

    /// <summary>
    /// Extension methods that each test one WindowSettings flag by bitwise AND, true when that bit
    /// is set whatever other bits are present.
    /// </summary>
    public static class WindowSettingsHelper
    {
        public static bool IsManualCloseOnly(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.ManualCloseOnly) > 0;
        }

        public static bool IsNoCloseallOnOpen(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.NoCloseallOnOpen) > 0;
        }

        public static bool IsHideDarkBack(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.HideDarkBack) > 0;
        }

        public static bool IsTransparentBack(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.TransparentBack) > 0;
        }

        public static bool IsVignetteBack(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.VignetteBack) > 0;
        }

        public static bool IsHideMainUI(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.HideMainUI) > 0;
        }


        public static bool IsCloseByAnyOpen(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.CloseByAnyOpen) > 0;
        }
    }
}
