/*
 * Helpers that look up components under or above a Transform by path or name and, for buttons and
 * toggles, attach the handler in the same call. Screens call them from Initialize to bind their
 * child widgets.
 */
using UnityEngine;
using System.Linq;

namespace Utilities
{
    public static class ComponentUtil
    {
        public static T[] GetComponentsInChildrenWithoutRoot<T>(Transform tr)
        {
            // GetComponentsInChildren includes components on tr itself; the filter drops those,
            // leaving only descendants.
            T[] components = tr.GetComponentsInChildren<T>();
            components = components.Where((T p) =>
            {
                return (p as Component).transform != tr;
            }).ToArray();

            return components;
        }

        /// <summary>
        /// 상위에 타입이 T인 객체를 찾아 객체를 받아옴.
        /// </summary>
        public static T getParentUIInstance<T>(Transform tr)
        {
            T findComp = default(T);
            // Starts at the parent, not tr, and stops at the first ancestor whose GameObject name
            // equals T's full type name. That ancestor's T is returned, or default when no
            // ancestor matches or the match lacks T.
            for (Transform trParent = tr.parent; trParent != null; trParent = trParent.parent)
            {
                if (trParent.gameObject.name == typeof(T).FullName)
                {
                    findComp = trParent.GetComponent<T>();
                    break;
                }
            }
            return findComp;
        }

        /// <summary>
        /// 하위 오브젝트에 타입이 T인 객체를 찾아 객체를 받아옴.
        /// </summary>
        public static void SetChildComponent<T>(Transform parent, ref T component, string objectPath)
        {
            // Find takes a slash-separated path relative to parent; when it fails, component keeps
            // whatever value it already held.
            Transform t = parent.Find(objectPath);
            if (t == null)
            {
                return;
            }
            component = t.GetComponent<T>();
            if (component == null)
            {
            }
        }

        public static void SetChildComponents<T>(Transform parent, ref T[] components, string objectPath)
        {
            Transform t = parent.Find(objectPath);
            if (t == null)
            {
                return;
            }
            components = t.GetComponents<T>();

            if (components == null)
            {
            }
        }

        /// <summary>
        /// UIButton을 찾아 타입 T 객체를 반환(+액션 셋팅) .
        /// </summary>
        public static void SetChildComponentWithClickAction<T>(Transform parent, ref T component, string objectPath, EventDelegate.Callback action) where T : UIButton
        {
            SetChildComponent(parent, ref component, objectPath);
            // If component is null after the lookup, no handler is wired.
            if (!(component is UIButton))
            {
                return;
            }

            // EventDelegate.Set replaces any existing onClick delegates rather than adding one, so
            // calling this again does not stack handlers.
            EventDelegate.Set(component.onClick, action);
        }

        /// <summary>
        /// UIButton을 찾아 타입 T 객체를 반환(+액션 셋팅) .
        /// </summary>
        public static void SetChildComponentWithPressAction<T>(Transform parent, ref T component, string objectPath, UIEventListener.BoolDelegate action) where T : UIButton
        {
            SetChildComponent(parent, ref component, objectPath);
            if (!(component is UIButton))
            {
                return;
            }

            // The assignment replaces any press handler already on the listener.
            UIEventListener.Get(component.gameObject).onPress = action;
        }

        /// <summary>
        /// UIToggle을 찾아 타입 T 객체를 반환(+액션 셋팅) .
        /// </summary>
        public static void SetChildComponentWithToggleAction<T>(Transform parent, ref T component, string objectPath, EventDelegate.Callback action) where T : UIToggle
        {
            SetChildComponent(parent, ref component, objectPath);
            if (!(component is UIToggle))
            {
                return;
            }

            EventDelegate.Set(component.onChange, action);
        }
    }
}
