// Stand-in for Unity's UnityEngine.GameObject: a named holder of components with a transform,
// active state, scene membership and SendMessage to the methods of all its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string scene;
        internal bool isAsset;
        private bool active = true;
        private Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset || Engine.buildingPrefab;
            scene = Engine.ActiveSceneName;
            ownTransform = new Transform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            if (!isAsset)
                Engine.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                    return false;
                var parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// A new object's tag is null here, unlike Unity, where it starts as "Untagged".
        /// </summary>
        public string tag { get; set; }

        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            if (!value && activeInHierarchy && !isAsset)
                Engine.DisableHierarchy(this);
            active = value;
            if (value && activeInHierarchy && !isAsset)
                Engine.WakeHierarchy(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(ownTransform is RectTransform))
                return ReplaceTransform(new RectTransform());
            // RequireComponent attributes are not read, so the components they name are not added
            // as Unity adds them.
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            components.Add(component);
            if (!isAsset && activeInHierarchy)
                Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (c.GetType().Name == type && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T && !c.destroyed)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            var own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in ownTransform)
            {
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            return ownTransform.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in ownTransform)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var behaviour = c as Behaviour;
                // Disabled behaviours are skipped here, while Unity sends the message to disabled
                // scripts too; there is also no check that the object is active, which Unity
                // requires.
                if (c.destroyed || (behaviour != null && !behaviour.enabled))
                    continue;
                MethodInfo method = Engine.FindMessage(c.GetType(), methodName, value);
                if (method == null)
                    continue;
                received = true;
                Engine.Call(c, method, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (name.Contains("/"))
                {
                    if (go.transform.parent == null)
                    {
                        var path = name.TrimStart('/');
                        int slash = path.IndexOf('/');
                        if (go.name == path.Substring(0, slash))
                        {
                            var found = go.transform.Find(path.Substring(slash + 1));
                            if (found != null)
                                return found.gameObject;
                        }
                    }
                }
                else if (go.name == name)
                    return go;
            }
            return null;
        }

        // Объект интерфейса получает RectTransform вместо Transform (как в Unity), дети и положение сохраняются.
        private Transform ReplaceTransform(Transform replacement)
        {
            var old = ownTransform;
            replacement.Attach(this);
            replacement.CopyFrom(old);
            var parent = old.parent;
            foreach (Transform child in old.Children())
                child.SetParent(replacement, false);
            old.SetParent(null, false);
            replacement.SetParent(parent, false);
            components[components.IndexOf(old)] = replacement;
            ownTransform = replacement;
            old.destroyed = true;
            return replacement;
        }

        internal void RemoveComponent(Component component)
        {
            if (component.destroyed)
                return;
            Engine.Destroyed(component);
            component.destroyed = true;
            components.Remove(component);
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (Transform child in ownTransform.Children())
                child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
                if (!(c is Transform))
                    RemoveComponent(c);
            ownTransform.SetParent(null);
            ownTransform.destroyed = true;
            destroyed = true;
            Engine.Unregister(this);
        }

        // Копия объекта со всеми компонентами и детьми (как Instantiate у Unity).
        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies = null)
        {
            copies = copies ?? new Dictionary<Object, Object>();
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name, true);
            copies[original] = copy;
            copy.active = original.active;
            copy.tag = original.tag;
            copy.layer = original.layer;
            if (original.ownTransform is RectTransform)
                copy.ReplaceTransform(new RectTransform());
            copy.ownTransform.CopyFrom(original.ownTransform);
            copies[original.ownTransform] = copy.ownTransform;
            if (parent != null)
                copy.ownTransform.SetParent(parent, false);
            foreach (var c in original.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var cc = c.CloneFor(copy);
                copies[c] = cc;
                copy.components.Add(cc);
            }
            foreach (Transform child in original.ownTransform.Children())
                Clone(child.gameObject, copy.ownTransform, copies);
            if (parent == null)
            {
                foreach (var cc in copies.Values)
                    if (cc is Component && !(cc is Transform))
                        Refer(cc, copies);
                copy.Spawn();
            }
            return copy;
        }

        private static bool IsEvent(Type type)
        {
            for (; type != null; type = type.BaseType)
                if (type.Namespace == "UnityEngine.Events" && type.Name.StartsWith("UnityEvent"))
                    return true;
            return false;
        }

        // Как у Unity: ссылки копии на объекты внутри оригинала указывают на их копии, списки и массивы у копии свои.
        private static void Refer(Object component, Dictionary<Object, Object> copies)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(component);
                    Object copy;
                    if (value is Object && copies.TryGetValue((Object)value, out copy))
                        field.SetValue(component, copy);
                    else if (value is Array && typeof(Object).IsAssignableFrom(field.FieldType.GetElementType()))
                    {
                        var array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) is Object && copies.TryGetValue((Object)array.GetValue(i), out copy))
                                array.SetValue(copy, i);
                        field.SetValue(component, array);
                    }
                    else if (value != null && IsEvent(value.GetType()))
                        field.SetValue(component, Activator.CreateInstance(value.GetType())); // слушатели, добавленные в коде, не копируются
                    else if (value is IList && field.FieldType.IsGenericType && !field.FieldType.IsInterface && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
                    {
                        var list = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (var item in (IList)value)
                            list.Add(item is Object && copies.TryGetValue((Object)item, out copy) ? copy : item);
                        field.SetValue(component, list);
                    }
                }
        }

        private void Spawn()
        {
            isAsset = false;
            scene = Engine.ActiveSceneName;
            Engine.Register(this);
            foreach (Transform child in ownTransform.Children())
                child.gameObject.Spawn();
            if (parentless && activeInHierarchy)
                Engine.WakeHierarchy(this);
        }

        private bool parentless
        {
            get { return ownTransform.parent == null; }
        }
    }

    public enum SendMessageOptions
    {
        /// <summary>
        /// Only RequireReceiver exists; Unity also has DontRequireReceiver.
        /// </summary>
        RequireReceiver
    }
}
