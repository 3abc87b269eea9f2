using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.ClientJobs
{
    [CollectionDefinition("Unity")]
    public class UnityCollection
    {
    }

    // The Unity stand-in does what the client's scripts rely on: Awake on AddComponent, GetComponent of subclasses,
    // destroyed == null, SendMessage to private methods, coroutines, Invoke, scene loading.
    [Collection("Unity")]
    public class UnityStandInTests
    {
        public static List<string> calls = new List<string>();

        private class Receiver : MonoBehaviour
        {
            private void Awake() { calls.Add("Awake"); }
            private void Start() { calls.Add("Start"); }
            private void SceneWasLoaded(int scene) { calls.Add("SceneWasLoaded " + scene); }
            private void Later() { calls.Add("Later"); }

            public IEnumerator Outer()
            {
                calls.Add("outer 1");
                yield return Inner();
                calls.Add("outer 2");
                yield return new WaitForSeconds(0.05f);
                calls.Add("outer 3");
            }

            private IEnumerator Inner()
            {
                calls.Add("inner 1");
                yield return null;
                calls.Add("inner 2");
            }
        }

        private class SubReceiver : Receiver
        {
        }

        private static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void ScriptsLiveAsInUnity()
        {
            Engine.Reset();
            calls.Clear();
            var go = new GameObject("Main");
            var receiver = go.AddComponent<SubReceiver>();
            Assert.Equal(new[] { "Awake" }, calls);
            Assert.Same(receiver, go.GetComponent<Receiver>());

            go.SendMessage("SceneWasLoaded", 3);
            receiver.StartCoroutine(receiver.Outer());
            receiver.Invoke("Later", 0.02f);
            Assert.Equal(new[] { "Awake", "SceneWasLoaded 3", "outer 1", "inner 1" }, calls);

            RunFrames(40);
            Assert.Equal(new[] { "Awake", "SceneWasLoaded 3", "outer 1", "inner 1", "Start", "inner 2", "outer 2", "Later", "outer 3" }, calls);

            Object.Destroy(go);
            RunFrames(1);
            Assert.True(go == null);
            Assert.True(receiver == null);
        }

        [Fact]
        public void SceneLoadRunsWhatTheSceneHolds()
        {
            Engine.Reset();
            Engine.RegisterScene("Main", () => new GameObject("Held"));
            var kept = new GameObject("Kept");
            Object.DontDestroyOnLoad(kept);
            var dropped = new GameObject("Dropped");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            Assert.Null(GameObject.Find("Held"));
            RunFrames(1);
            Assert.NotNull(GameObject.Find("Held"));
            Assert.True(kept != null);
            Assert.True(dropped == null);
        }

        [Fact]
        public void ViewsFindChildrenAndUiFiresEvents()
        {
            Engine.Reset();
            var root = new GameObject("MainMenu");
            var panel = new GameObject("ArsenalWindowPanel (1)");
            panel.transform.SetParent(root.transform, false);
            var weapons = new GameObject("Weapons");
            weapons.transform.SetParent(panel.transform, false);
            var first = weapons.AddComponent<UnityEngine.UI.Toggle>();
            var group = weapons.AddComponent<UnityEngine.UI.ToggleGroup>();
            Assert.Same(weapons.transform, root.transform.Find("ArsenalWindow*/Weapons*"));
            Assert.Null(root.transform.Find("Bank*"));

            var copy = Object.Instantiate(panel);
            var second = copy.transform.Find("Weapons").GetComponent<UnityEngine.UI.Toggle>();
            Assert.NotSame(first, second);
            var changes = new List<string>();
            first.onValueChanged.AddListener(on => changes.Add("first " + on));
            second.onValueChanged.AddListener(on => changes.Add("second " + on));
            first.group = group;
            second.group = group;
            first.isOn = true;
            second.isOn = true;
            Assert.False(first.isOn);
            Assert.Equal(new[] { "first True", "first False", "second True" }, changes);
        }

        [Fact]
        public void PrefabsHoldWhatTheHostRegistered()
        {
            Engine.Reset();
            Host.Scenes.Register();
            var prefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/LoadingScreens/LoadingScreensCanvas");
            var canvas = Object.Instantiate(prefab);
            Assert.NotSame(prefab, canvas);
            Assert.NotNull(canvas.GetComponent<CanvasGroup>());
            Assert.Null(UnityEngine.Resources.Load<GameObject>("Prefabs/UI/LoadingScreens/Start").GetComponent<CanvasGroup>());
            Assert.Null(UnityEngine.Resources.Load<TextAsset>("NoSuchText"));
            Engine.Reset();
        }
    }
}
