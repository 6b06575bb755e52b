// The program's start: boots like the Unity player, steps the frame loop and runs typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Start.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Keeps no game state itself: the scenes, input and time live in Unity's static objects, so
    /// Boot must run first, then RunFrames, RunSeconds and Execute drive them and Quit reads them
    /// back.
    /// </summary>
    public sealed class Game
    {
        /// <summary>
        /// Fixed step given to every EngineLoop.Step, so 30 frames make one second of game time.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        private readonly TextWriter output;

        public Game(TextWriter output = null)
        {
            this.output = output ?? Console.Out;
        }

        public bool Quit => Application.IsQuitting;

        /// <summary>
        /// Follows Unity's start order: scenes are registered before any load, init methods of
        /// every load type but AfterSceneLoad run before the loader scene loads, and AfterSceneLoad
        /// ones run after it.
        /// </summary>
        public void Boot(SystemLanguage? language = null)
        {
            EngineLoop.Reset();
            Application.systemLanguage = language ?? Language(CultureInfo.CurrentUICulture);
            SceneManager.RegisterScene(LoaderScene.Name, LoaderScene.Build);
            SceneManager.RegisterScene(GameScene.Name, GameScene.Build);
            RunInitMethods(type => type != RuntimeInitializeLoadType.AfterSceneLoad);
            SceneManager.LoadScene(LoaderScene.Name);
            RunInitMethods(type => type == RuntimeInitializeLoadType.AfterSceneLoad);
        }

        public void RunFrames(int count)
        {
            // Stops once quitting begins, even in the middle of the count; a count of zero or
            // below steps nothing.
            for (int i = 0; i < count && !Application.IsQuitting; i++)
            {
                EngineLoop.Step(FrameTime);
            }
        }

        /// <summary>
        /// Seconds become whole frames rounded up, with the 0.001 absorbing float error: 1 second
        /// gives 30 minus 0.001, which rounds up to 30, not 31; 0.01 second gives 0.299, so 1
        /// frame; 0 gives no frames.
        /// </summary>
        public void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 0.001f));

        // Runs a typed line; false (and why, on stderr) when it can't be run.
        public bool Execute(string line)
        {
            // A null separator splits on any whitespace, so "  frames   10 " gives frames and 10;
            // a blank line is a no-op that counts as run.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return true;
            }
            // Only parse, argument and index errors are caught: "frames" without a count fails at
            // w[1] with IndexOutOfRangeException and returns false, while other exceptions
            // propagate.
            try
            {
                Run(w);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine("Can't run '" + line.Trim() + "': " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Number arguments parse with the invariant culture; wand, stick and trigger always
        /// address the player's right-hand controller.
        /// </summary>
        private void Run(string[] w)
        {
            switch (w[0])
            {
                case "frames": RunFrames(int.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "seconds": RunSeconds(Number(w[1])); break;
                case "click": Click(w[1]); break;
                case "axis": UnityEngine.Input.SetAxis(w[1], Number(w[2])); break;
                case "button": UnityEngine.Input.SetButton(w[1], Down(w[2])); break;
                // This case must stay above the plain wand case: three words, as in "wand 0 on",
                // switch the connection, while four words fall through to a button press.
                case "wand" when w.Length == 3: TiltFive.Wand.SetConnected(Player(w[1]), TiltFive.ControllerIndex.Right, w[2] == "on" ? true : w[2] == "off" ? false : throw new FormatException("on or off")); break;
                case "wand": TiltFive.Input.SetWandButton(Player(w[1]), TiltFive.ControllerIndex.Right, Enum.Parse<TiltFive.Input.WandButton>(w[2], true), Down(w[3])); break;
                case "stick": TiltFive.Input.SetStickTilt(Player(w[1]), TiltFive.ControllerIndex.Right, new Vector2(Number(w[2]), Number(w[3]))); break;
                case "trigger": TiltFive.Input.SetTrigger(Player(w[1]), TiltFive.ControllerIndex.Right, Number(w[2])); break;
                case "glasses": Glasses(Player(w[1]), w[2] == "on" ? true : w[2] == "off" ? false : throw new FormatException("on or off")); break;
                case "application": EngineLoop.ApplicationPause(w[1] == "pause" ? true : w[1] == "resume" ? false : throw new FormatException("pause or resume")); break;
                case "show": Show(); break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException("unknown command");
            }
        }

        /// <summary>
        /// Looks through the active buttons for one whose name without "(Clone)", or whose child
        /// text, equals the name.
        /// </summary>
        public void Click(string name)
        {
            UnityEngine.UI.Button found = null;
            // PARENT/NAME: only a button under that parent (the cheat menu's Perks, Events or Waves, where names repeat).
            int slash = name.IndexOf('/');
            string parent = slash < 0 ? null : name.Substring(0, slash);
            name = name.Substring(slash + 1);
            foreach (UnityEngine.UI.Button button in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>())
            {
                // A later match replaces the kept one only if the kept one is not interactable and
                // the new one is, so the first interactable match wins, or else the first match.
                if ((parent == null || button.transform.parent?.name == parent)
                    && (button.name.Replace("(Clone)", "") == name || button.GetComponentInChildren<TMP_Text>()?.text == name) && (found == null || (!found.IsInteractable() && button.IsInteractable())))
                {
                    found = button;
                }
            }
            if (found == null)
            {
                throw new ArgumentException("no active button " + name);
            }
            var pointer = new PointerEventData(EventSystem.current);
            // The press selects the button it presses, as Unity's Selectable does, then the click runs.
            if (found.IsInteractable() && found.navigation.mode != UnityEngine.UI.Navigation.Mode.None)
            {
                EventSystem.current.SetSelectedGameObject(found.gameObject, pointer);
            }
            // The click goes even to a non-interactable button; Unity's Button ignores clicks in
            // that state, so the press does nothing.
            ExecuteEvents.Execute(found.gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }

        public void Show()
        {
            foreach (MenuComponent menu in UnityEngine.Object.FindObjectsOfType<MenuComponent>())
            {
                output.WriteLine("menu " + menu.name.Replace("(Clone)", ""));
            }
            foreach (string text in Labels())
            {
                output.WriteLine("label " + text);
            }
            foreach (string line in MenusView.Lines().Concat(WorldView.Lines()).Concat(SurvivalView.Lines()).Concat(ModesView.Lines()))
            {
                output.WriteLine(line);
            }
        }

        public static List<string> Labels()
        {
            var labels = new List<string>();
            // Walks start only at roots, so each active hierarchy is visited once, depth first in
            // child order.
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (root.parent == null)
                {
                    Collect(root, labels);
                }
            }
            return labels;
        }

        private static void Collect(Transform t, List<string> labels)
        {
            // Returning prunes the whole subtree, so a parent's CanvasGroup at alpha 0 hides every
            // label below it, though Visible looks at only one object.
            if (!t.gameObject.activeInHierarchy || !Visible(t))
            {
                return;
            }
            foreach (Component label in t.GetComponents<Component>())
            {
                // Only enabled TextMeshPro or legacy UI Text gives text; newlines become spaces so
                // each label fits on one output line.
                string text = label is TMP_Text tmp && tmp.enabled ? tmp.text : label is UnityEngine.UI.Text ui && ui.enabled ? ui.text : null;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    labels.Add(text.Replace("\n", " "));
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), labels);
            }
        }

        private static bool Visible(Transform t)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            // A missing or disabled CanvasGroup counts as visible; an enabled one hides at alpha 0
            // or below.
            return group == null || !group.enabled || group.alpha > 0f;
        }

        private static void Glasses(TiltFive.PlayerIndex player, bool on)
        {
            // Connecting the glasses also connects that player's right wand, and disconnecting
            // disconnects both.
            TiltFive.Glasses.SetConnected(player, on);
            TiltFive.Wand.SetConnected(player, TiltFive.ControllerIndex.Right, on);
        }

        private static void RunInitMethods(Predicate<RuntimeInitializeLoadType> when)
        {
            // Scans every type in GameManager's assembly for static methods, public or not, marked
            // RuntimeInitializeOnLoadMethod; the predicate selects this pass's load types.
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var init = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (init == null || !when(init.loadType))
                    {
                        continue;
                    }
                    // A throwing init method is logged with its inner exception, and the scan goes
                    // on to the rest.
                    try
                    {
                        method.Invoke(null, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }

        private static SystemLanguage Language(CultureInfo culture)
        {
            // A specific culture falls back to its neutral parent, so pt-BR becomes pt with the
            // English name Portuguese; names that match no SystemLanguage member give Unknown.
            CultureInfo neutral = culture.IsNeutralCulture ? culture : culture.Parent;
            return Enum.TryParse(neutral.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
        }

        private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// Any word but down or up throws FormatException, which Execute reports.
        /// </summary>
        private static bool Down(string s) => s == "down" ? true : s == "up" ? false : throw new FormatException("down or up");

        private static TiltFive.PlayerIndex Player(string s) => (TiltFive.PlayerIndex)int.Parse(s, CultureInfo.InvariantCulture);
    }
}
