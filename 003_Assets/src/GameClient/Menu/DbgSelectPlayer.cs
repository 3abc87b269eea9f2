/*
 * A developer overlay that lets a user id be chosen to log into the lobby and lets the lobby
 * profile be requested again. Update flips the panel with the backquote key when dev keys are
 * enabled. Awake attaches the selection handler, which stores the id on LoginManager, starts the
 * LobbyNet login coroutine, requests the profile once login completes and shows the lock view
 * until Refresh clears it. Awake also builds a Refresh button by cloning the "Button" child. The
 * static Refresh notifies the main menu controller and disables the lock view. The same file adds
 * Transform, GameObject and MonoBehaviour helpers for finding child objects and components, a
 * Roman numeral formatter and the CategoryInfo data holder.
 */
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.Menu
{
    public class DbgSelectPlayer : MonoBehaviour
    {
        private class Login
        {
            public ulong id;
            public string name;
        }

        private readonly Login[] logins = new Login[]
        {
            new Login { id = 0x0000000000F4240, name = "DEFAULT" }
        };

        /// <summary>
        /// Mirrors the last value passed to Toggle, so each backquote press shows the panel if it
        /// is hidden and hides it if it is shown.
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// Awake attaches the handler, so a listener added before Awake runs is invoked ahead of
        /// the login handler.
        /// </summary>
        public Action<ulong> OnPlayerSelected;

        private void Update()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding backquote toggles
            // once rather than every frame.
            if (GuiManager.enableDevKeys && Input.GetKeyDown(KeyCode.BackQuote))
            {
                Toggle(!isVisible);
            }
        }

        private void Awake()
        {
            OnPlayerSelected += (id) =>
            {
                LoginManager.instance.DbgUserId = id;
                // The profile request is sent only from the login coroutine's completion callback,
                // so it always follows login. Refresh then clears the lock view that is enabled
                // just below.
                StartCoroutine(LobbyNet.instance.Login(LoginManager.instance,
                    () => { LobbyNet.instance.RequestProfile(Refresh); }));
                MainMenuApplication.Instance.View.LockView.
                                    Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnUserInfoRefresh"));
            };
            // The panel starts shown only when the current profile's user id is 0. This runs
            // before the Refresh clone exists, so the clone stays inactive until the next Toggle.
            Toggle(LobbyNet.instance.CurrentProfile.UserId == 0);
            var button = transform.FindChild("Button").gameObject;
            button.SetActive(false);
            var refreshButton = Instantiate(button);
            // Passing false to SetParent keeps the clone's local position, rotation and scale
            // instead of its world position. The clone becomes the last child, so it is not the
            // first child that Toggle keeps inactive.
            refreshButton.transform.SetParent(transform, false);
            refreshButton.SetActive(false);
            refreshButton.name = "Refresh";
            // A click hides the panel, shows the lock view and asks for the profile again. Refresh
            // runs when the response arrives and removes the lock view.
            refreshButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                Toggle(false);
                MainMenuApplication.Instance.View.LockView.Enable("Обновление профиля...", 0.5f);
                LobbyNet.instance.RequestProfile(() => { Refresh(); });
            });
            // The label shows the object name, so the button reads "Refresh".
            var textComp = refreshButton.FindChildComponent<Text>("Text");
            textComp.text = refreshButton.name;
        }

        public void Toggle(bool show)
        {
            // Hiding works through the CanvasGroup and not by deactivating this object, so Update
            // keeps running and backquote can show the panel again.
            GetComponent<CanvasGroup>().alpha = show ? 1 : 0;
            GetComponent<CanvasGroup>().interactable = show;
            bool first = true;
            // Every child follows show except the first in hierarchy order, which is always set
            // inactive. With children A, B and C and show true, only B and C end up active.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(show);
                if (first)
                    child.gameObject.SetActive(false);
                first = false;
            }
            isVisible = show;
        }

        /// <summary>
        /// Static, so it can be passed directly as the RequestProfile callback without an instance.
        /// </summary>
        public static void Refresh()
        {
            MainMenuApplication.Instance.Controller.OnUserInfoRefresh();
            MainMenuApplication.Instance.View.LockView.Disable();
        }
    }
}

namespace GameClient.UI.MainMenu
{
    /// <summary>
    /// The lookup helpers resolve a slash-separated path with Transform.Find. A missing child is
    /// logged with the owner's name and the path.
    /// </summary>
    public static class UiExtensions
    {
        /// <summary>
        /// The error is logged before child.gameObject is read, so the owner name and path appear
        /// in the log whatever happens next.
        /// </summary>
        public static GameObject FindChildObject(this Transform transform, string path)
        {
            Transform child = transform.Find(path);
            if (child == null)
                Debug.LogErrorFormat("Game object '{0}': Cannot find child object '{1}'", transform.gameObject.name, path);
            return child.gameObject;
        }

        public static GameObject FindChildObject(this GameObject go, string path)
        {
            Transform child = go.transform.Find(path);
            if (child == null)
                Debug.LogErrorFormat("Game object '{0}': Cannot find child object '{1}'", go.name, path);
            return child.gameObject;
        }

        public static GameObject FindChildObject(this MonoBehaviour go, string path)
        {
            Transform child = go.transform.Find(path);
            if (child == null)
                Debug.LogErrorFormat("Game object '{0}': Cannot find child object '{1}'", go.name, path);
            return child.gameObject;
        }

        /// <summary>
        /// When the child has no TComp component, this throws a NullReferenceException whose
        /// message gives the object name, path and component type. In the format string {2} is the
        /// type and {1} is the path.
        /// </summary>
        public static TComp FindChildComponent<TComp>(this GameObject go, string path)
        {
            Transform child = go.transform.Find(path);
            if (child == null)
                Debug.LogErrorFormat("Game object '{0}': Cannot find child object '{1}'", go.name, path);
            TComp comp = child.GetComponent<TComp>();
            if (comp == null)
                throw new NullReferenceException(
                    string.Format("Game object '{0}': Cannot find child object's component '{2}' at path '{1}'", go.name, path, typeof(TComp).ToString()));
            return comp;
        }

        public static TComp FindChildComponent<TComp>(this Transform transform, string path)
        {
            Transform child = transform.Find(path);
            if (child == null)
                Debug.LogErrorFormat("Game object '{0}': Cannot find child object '{1}'", transform.gameObject.name, path);
            TComp comp = child.GetComponent<TComp>();
            if (comp == null)
                throw new NullReferenceException(
                    string.Format("Game object '{0}': Cannot find child object's component '{2}' at path '{1}'", transform.gameObject.name, path, typeof(TComp).ToString()));
            return comp;
        }

        /// <summary>
        /// The sprites are swapped through a temporary, so the image holding sprite A gets B and
        /// the other gets A.
        /// </summary>
        public static void SwapSprites(this Image image1, Image image2)
        {
            var buf = image1.sprite;
            image1.sprite = image2.sprite;
            image2.sprite = buf;
        }

        /// <summary>
        /// Builds the Roman numeral one decimal place at a time, from thousands down to units. Each
        /// place uses its five-unit letter and the subtractive forms for 4 and 9.
        /// </summary>
        public static string ToRomanString(this int num)
        {
            // Only 1 to 3999 inclusive is accepted; 0, negative numbers and larger values throw.
            if (num < 1 || num > 3999)
                throw new NotImplementedException("Value must be in a range 0 - 3999");

            var result = new System.Text.StringBuilder(10);

            // Thousands are written as repeated M, so 3999 starts with MMM.
            int m = num / 1000;
            num -= m * 1000;

            for (int i = 0; i < m; i++)
                result.Append('M');

            // After the thousands are removed num is below 1000, so d is 0 or 1 and c is 0 to 4.
            // Only c equal to 4 needs a subtractive form.
            int d = num / 500;
            num -= d * 500;
            int c = num / 100;
            num -= c * 100;

            // When c is 4, d picks the form: d of 1 writes CM for 900 and sets c to 0, while d of
            // 0 is left for the CD branch below. For 1994, m is 1, d is 1 and c is 4, which gives
            // M then CM.
            if (c != 4)
            {
                for (int i = 0; i < d; i++)
                    result.Append('D');
            }
            else if (d != 0)
            {
                result.Append('C');
                result.Append('M');
                c -= 4;
            }

            // c reaches the else branch only when it is still 4, which happens when d was 0. That
            // branch writes a single C and then D, so 400 becomes CD.
            if (c < 4)
                for (int i = 0; i < c; i++)
                    result.Append('C');
            else
            {
                for (int i = c; i > 3; i--)
                    result.Append('C');
                result.Append('D');
            }

            // The tens use the same scheme: l is 0 or 1 and x is 0 to 4, which gives XC for 90 and
            // XL for 40. For 1994 the remaining 94 yields XC and leaves 4.
            int l = num / 50;
            num -= l * 50;
            int x = num / 10;
            num -= x * 10;

            if (x != 4)
            {
                for (int i = 0; i < l; i++)
                    result.Append('L');
            }
            else if (l != 0)
            {
                result.Append('X');
                result.Append('C');
                x -= 4;
            }

            if (x < 4)
                for (int i = 0; i < x; i++)
                    result.Append('X');
            else
            {
                for (int i = x; i > 3; i--)
                    result.Append('X');
                result.Append('L');
            }

            // For the units, v is 0 or 1 and num is 0 to 4, which gives IX for 9 and IV for 4. For
            // 1994, num is 4 and v is 0, so IV is appended and the result is MCMXCIV.
            int v = num / 5;
            num -= v * 5;

            if (num != 4)
            {
                for (int i = 0; i < v; i++)
                    result.Append('V');
            }
            else if (v != 0)
            {
                result.Append('I');
                result.Append('X');
                num -= 4;
            }

            if (num < 4)
                for (int i = 0; i < num; i++)
                    result.Append('I');
            else
            {
                for (int i = num; i > 3; i--)
                    result.Append('I');
                result.Append('V');
            }

            return result.ToString();
        }
    }

    /// <summary>
    /// A plain record of an id, a display name and small and big icon image names.
    /// </summary>
    public class CategoryInfo
    {
        public ulong Id;
        public string Name;
        public string SmallIconImageName;
        public string BigIconImageName;
    }
}
