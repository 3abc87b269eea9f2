// Stand-in for Unity's UnityEngine.Object: names, Instantiate, Destroy, DontDestroyOnLoad,
// and the rule that a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public string name
        {
            get
            {
                var component = this as Component;
                return component != null && component.gameObject != null ? component.gameObject.name : objectName;
            }
            set
            {
                var component = this as Component;
                if (component != null && component.gameObject != null)
                    component.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            // This uses the stored field rather than name. A component keeps its name on its
            // GameObject, so it prints here without a name, whereas Unity prints the GameObject's
            // name.
            return objectName + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
                return true;
            if (yNull)
                return x.destroyed;
            if (xNull)
                return y.destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            if (component != null)
            {
                var go = GameObject.Clone(component.gameObject, null);
                return go.GetComponent(component.GetType());
            }
            var gameObject = original as GameObject;
            if (gameObject != null)
                return GameObject.Clone(gameObject, null);
            // Any other object is a shallow field copy, so arrays and other references (such as a
            // TextAsset's bytes) are shared with the original, whereas Unity's Instantiate gives
            // the copy its own data.
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            var go = copy as GameObject ?? (copy is Component ? ((Component)copy).gameObject : null);
            if (go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            Engine.DestroyLater(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                go.DestroyNow();
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                component.gameObject.RemoveComponent(component);
                return;
            }
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go != null)
                go.transform.root.gameObject.scene = Engine.DontDestroyOnLoadScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    return go;
                var c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T)
                    list.Add(go as T);
                list.AddRange(go.GetComponents<T>());
            }
            return list.ToArray();
        }
    }
}
