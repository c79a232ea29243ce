/*
 * Shared base for scene behaviours. Static helpers clone prefabs or build empty containers, parent
 * them and name them, and lookups find a component by type and child name. BuildUp hands the
 * object to Discord.Core.BuildUp and then calls ResolveComponents, which reads
 * GetComponentAttribute from each non-public instance field and assigns whatever FindComponent
 * returns; FindComponent throws MissingComponentException when nothing is found. A private flag
 * ties OnEnable and OnDisable to the virtual subscribe and unsubscribe hooks, so each runs once
 * per enable cycle. Delayed actions run through a coroutine on this behaviour.
 */
using ValroNex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex
{
    public class BaseMonoBehaviour : Discord.DiscordBehaviour
    {
        /// <summary>
        /// Clones any Unity object and renames it. With no name the clone takes the prefab's own
        /// name, so it does not carry the engine's default clone suffix.
        /// </summary>
        public static T Instantiate<T>(T prefab, string name = null) where T : UnityEngine.Object
        {
            var go = UnityEngine.Object.Instantiate<T>(prefab);

            if (name == null)
            {
                name = prefab.name;
            }
            go.name = name;
            return go;
        }

        /// <summary>
        /// Clones the prefab through the overload above, parents it, and returns the component of
        /// type T on the clone's root object.
        /// </summary>
        public static T Instantiate<T>(GameObject prefab, Transform parent, string name = null)
        {
            var go = BaseMonoBehaviour.Instantiate<GameObject>(prefab, name);
            // Passing false keeps the prefab's local position, rotation and scale instead of
            // preserving its world placement.
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>();
        }

        public static Transform InstantiateContainer(Transform parent = null, string name = "New Game Object")
        {
            var go = new GameObject();
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.name = name;
            return go.transform;
        }

        public static Transform InstantiateUIContainer(Transform parent = null, string name = "New Game Object")
        {
            var container = InstantiateContainer(parent, name);
            // Adding a RectTransform replaces the plain Transform. Anchors from 0 to 1 with a zero
            // size delta make the container stretch to fill its parent exactly.
            var rect = container.gameObject.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
            // These flags keep the container out of saved scenes and builds.
            rect.gameObject.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;

            return rect;
        }

        public static GameObject InstantiateGameObject(GameObject prefab, Transform parent = null, string name = null)
        {
            // A null prefab is logged and returns null rather than throwing.
            if (prefab == null)
            {
                Discord.Log.Error("GameObject you want to instantiate is null");
                return null;
            }

            var gameObject = Instantiate<GameObject>(prefab);

            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            if (name == null)
            {
                name = prefab.name;
            }
            gameObject.name = name;

            return gameObject;
        }

        public static Component GetComponentInChildren(GameObject gameObject, Type type, string name, bool includeInactive = false)
        {
            Component component = null;
            // Searches this object and all its descendants; includeInactive decides whether
            // disabled ones count.
            Component[] components = gameObject.GetComponentsInChildren(type, includeInactive);
            if (components.Length > 0)
            {
                // With a name, every match is visited without stopping, so when several children
                // share the name the last one in the returned order wins. With no name the first
                // component found is taken, and an empty result gives null.
                if (name != null)
                {
                    foreach (Component c in components)
                    {
                        if (c.name == name)
                        {
                            component = c;
                        }
                    }
                }
                else
                {
                    component = components[0];
                }
            }
            return component;
        }

        public static T GetComponentInChildren<T>(GameObject gameObject, string name, bool includeInactive = false) where T : Component
        {
            return (T)GetComponentInChildren(gameObject, typeof(T), name, includeInactive);
        }

        public Component GetComponentInChildren(Type type, string name, bool includeInactive = false)
        {
            Component component = GetComponentInChildren(gameObject, type, name, includeInactive);
            return component;
        }

        public T GetComponentInChildren<T>(string name, bool includeInactive = false) where T : Component
        {
            T component = (T)GetComponentInChildren(typeof(T), name, includeInactive);
            return component;
        }

        /// <summary>
        /// The Transform is looked up on first access and reused afterwards.
        /// </summary>
        public Transform CachedTransform { get { return _cachedTransform ?? (_cachedTransform = gameObject.transform); } }
        private Transform _cachedTransform = null;

        /// <summary>
        /// Component fields are resolved only after Core.BuildUp has run on this object.
        /// </summary>
        protected override void BuildUp()
        {
            Discord.Core.BuildUp(this);
            ResolveComponents();
        }

        protected void ResolveComponents()
        {
            Type type = GetType();

            // Only non-public instance fields are scanned, so a public field marked with
            // GetComponentAttribute is never filled.
            System.Reflection.MemberInfo[] memberInfos =
            type.FindMembers
            (
                System.Reflection.MemberTypes.Field,
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.SetField,
                null,
                null
            );

            foreach (System.Reflection.MemberInfo memberInfo in memberInfos)
            {
                // Filtering by GetComponentAttribute also matches subclasses such as
                // GetComponentInChildrenAttribute.
                var attributes = memberInfo.GetCustomAttributes(typeof(GetComponentAttribute), true);
                if (attributes.Length > 0)
                {
                    GetComponentAttribute attribute = (GetComponentAttribute)attributes[0];
                    // The cast holds because FindMembers was asked for fields only.
                    System.Reflection.FieldInfo fieldInfo = (System.Reflection.FieldInfo)memberInfo;
                    Component component = FindComponent(attribute, fieldInfo);

                    fieldInfo.SetValue(this, component);
                }
            }
        }

        private Component FindComponent(GetComponentAttribute attribute, System.Reflection.FieldInfo fieldInfo)
        {
            Component component = null;

            switch (attribute.Location)
            {
                case ComponentLocation.Self:
                    {
                        component = GetComponent(fieldInfo.FieldType);
                        Discord.Check.NotNull(component, "Can not find component with type {0}", fieldInfo.FieldType.Name);
                    }
                    break;

                case ComponentLocation.Parent:
                    {
                        component = GetComponentInParent(fieldInfo.FieldType);
                        Discord.Check.NotNull(component, "Can not find component in parent with type {0}", fieldInfo.FieldType.Name);
                    }
                    break;

                case ComponentLocation.Children:
                    {
                        // Children lookups always include inactive objects and filter by ChildName
                        // when it is set.
                        component = GetComponentInChildren(fieldInfo.FieldType, attribute.ChildName, true);
                        Discord.Check.NotNull(component, "Can not find component in children with type {0} with name {1}", fieldInfo.FieldType.Name, attribute.ChildName);
                    }
                    break;
            }

            // A location not handled above leaves component null and ends in the exception below.
            // That exception propagates out of ResolveComponents and BuildUp.
            if (component != null)
            {
                return component;
            }

            string message = string.Format("Can not find component with type {0}", fieldInfo.FieldType.Name);
            throw new MissingComponentException(message);
        }

        public Coroutine DoAfterDelay(float timeOut, Action action)
        {
            return StartCoroutine(DoSomethingAfterDelay(timeOut, action));
        }

        /// <summary>
        /// Code before the first yield runs inside StartCoroutine, so a zero or negative timeOut
        /// runs the action at once, in the same frame. A null action simply ends the coroutine.
        /// </summary>
        public IEnumerator DoSomethingAfterDelay(float timeOut, Action action)
        {
            if (timeOut > 0)
            {
                yield return new WaitForSeconds(timeOut);
            }

            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Overrides must call this base method to keep isSubscribeToEvents in step; otherwise
        /// OnEnable calls the hook again on every enable.
        /// </summary>
        protected virtual void SubscibeToEvents()
        {
            isSubscribeToEvents = true;
        }

        protected virtual void UnsubscibeFromEvents()
        {
            isSubscribeToEvents = false;
        }

        /// <summary>
        /// The flag stops a second subscribe while the object is already subscribed.
        /// </summary>
        private void OnEnable()
        {
            if (!isSubscribeToEvents)
            {
                SubscibeToEvents();
            }
        }

        private void OnDisable()
        {
            if (isSubscribeToEvents)
            {
                UnsubscibeFromEvents();
            }
        }

        public static void Destroy(UnityEngine.Object obj) {
            UnityEngine.Object.Destroy(obj);
        }

        private bool isSubscribeToEvents = false;
    }
}
