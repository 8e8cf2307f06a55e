// Stand-in for the game's Unity scene files: builds the objects the Logo and mainGame scenes hold (engine not available here).
using System;

namespace UnityEngine
{
    internal static class Scenes
    {
        internal static bool Has(string name) => name == "Logo" || name == "mainGame";

        internal static void Build(string name)
        {
            if (name == "Logo")
            {
                Make("LogoManager", null, "LogoManager");
                MakeUIRoot();
                return;
            }
            GameObject cam = Make("Main Camera", null, "Camera", "CamMove");
            cam.tag = "MainCamera";
            cam.transform.localPosition = new Vector3(0f, 0f, -10f);
            MakeUIRoot();
            Make("mainScene", null, "mainScene");
        }

        /// <summary>
        /// The NGUI root that UIManager opens screens and popups under; in Logo it holds the boot's
        /// error popups.
        /// </summary>
        private static void MakeUIRoot()
        {
            GameObject uiRoot = Make("UI Root", null);
            Make("UICamera", uiRoot.transform, "Camera", "UICamera").GetComponent<Camera>().orthographicSize = 1f;
        }

        /// <summary>
        /// Components are looked up by class name, so the engine does not depend on game code.
        /// </summary>
        private static GameObject Make(string name, Transform parent, params string[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (string c in components)
                go.AddComponent(Resources.FindType(c) ?? throw new InvalidOperationException("No component class " + c));
            return go;
        }
    }
}
