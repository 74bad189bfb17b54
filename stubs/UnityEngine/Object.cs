// Stand-in for the Unity engine (UnityEngine.Object): Unity's overloaded == and bool, Destroy at the
// end of the frame or after a delay, and Instantiate copying a hierarchy into the scene.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";

        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static Object Instantiate(Object original)
        {
            return Cloning.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloning.Clone(original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Cloning.Clone(original, position, rotation);
            return copy;
        }

        /// <summary>
        /// The active objects of the scene of this type (components of active objects, enabled).
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new System.Collections.Generic.List<T>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go is T t && go.activeInHierarchy)
                {
                    found.Add(t);
                }
                else if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T tc && !c.destroyed && c.IsEnabled)
                        {
                            found.Add(tc);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Only the short type name appears, for example "Player (GameObject)", whereas Unity
            // prints the full name, "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }
    }

    /// <summary>
    /// Fields that the engine copies on Instantiate although they are not public.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPCAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped, whereas Unity keeps it as the component's menu path.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
