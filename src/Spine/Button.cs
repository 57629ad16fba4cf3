/*
 * A tappable object that runs its list of actions when the press is released over it. Each action
 * names a public static method marked with ActionAttribute anywhere in the assembly, called with
 * the button and the entry's parameter. The name table is built on the first tap of any button and
 * is shared by all buttons. Press and release also set the highlight on its ColorFollower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Spine
{
    public class Button : BaseClass
    {
        [AttributeUsage(AttributeTargets.Method)]
        public class ActionAttribute : Attribute { }

        [Serializable]
        public class ButtonAction
        {
            public string action;
            public string parameter;
        }

        private static Dictionary<string, MethodInfo> lookup;
        public ButtonAction[] actions;

        // Sends "Method,argument" to the current screen.
        [Action]
        public static void ScreenAction(Button button, string param)
        {
            // Without a comma, the whole string is the method name and null is sent. "Open,shop"
            // calls Open with "shop".
            string[] parts = param.Split(',');
            BackBone.instance.screen.SendMessage(parts[0], parts.Length > 1 ? parts[1] : null);
        }

        void OnMouseDown()
        {
            if(cf != null) cf.over = true;
        }

        void OnMouseUp()
        {
            if(cf != null) cf.over = false;
        }

        void OnMouseUpAsButton()
        {
            if(lookup == null)
                lookup = typeof(Button).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public))
                    .Where(m => m.IsDefined(typeof(ActionAttribute))).ToDictionary(m => m.Name);
            // Actions run in list order; an action name that is not in the table throws
            // KeyNotFoundException.
            for(int i = 0; i < actions.Length; i++) lookup[actions[i].action].Invoke(null, new object[]{this, actions[i].parameter});
        }
    }
}
