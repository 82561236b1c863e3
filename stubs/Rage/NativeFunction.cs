// Stand-in for the hook's native call gate (see Game.cs). Any native can be called: the
// text-drawing natives feed the frame's screen text, rectangles, markers and text styles draw
// nothing here, and every other native is printed with its arguments.
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;

namespace Rage.Native
{
    public static class NativeFunction
    {
        private static readonly List<KeyValuePair<float[], string>> FrameText = new List<KeyValuePair<float[], string>>();
        private static string _shownText = "";
        private static string _pendingText;

        public static dynamic Natives { get; } = new NativeGate();

        /// <summary>
        /// Prints the frame's text, a row per line height sorted left to right, when it differs
        /// from the last frame's.
        /// </summary>
        internal static void EndFrame()
        {
            string text = string.Join("\n", FrameText
                .GroupBy(t => (int)System.Math.Round(t.Key[1] * 100))
                .OrderBy(g => g.Key)
                .Select(g => "  " + string.Join("   ", g.OrderBy(t => t.Key[0]).Select(t => t.Value))));
            FrameText.Clear();
            if (text == _shownText) return;
            _shownText = text;
            Game.Print(text.Length == 0 ? "[screen] cleared" : "[screen]\n" + text);
        }

        private sealed class NativeGate : DynamicObject
        {
            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                result = null;
                string name = binder.Name;
                if (name == "BEGIN_TEXT_COMMAND_DISPLAY_TEXT") _pendingText = "";
                else if (name == "ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME") _pendingText += args[0];
                else if (name == "END_TEXT_COMMAND_DISPLAY_TEXT")
                    FrameText.Add(new KeyValuePair<float[], string>(new[] { System.Convert.ToSingle(args[0]), System.Convert.ToSingle(args[1]) }, _pendingText));
                else if (name != "DRAW_RECT" && name != "DRAW_MARKER" && !name.StartsWith("SET_TEXT_"))
                    Game.Print("[native] " + name + "(" + string.Join(", ", args.Select(a => a == null ? "null" : System.Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
                return true;
            }
        }
    }
}
