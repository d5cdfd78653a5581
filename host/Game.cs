/*
 * Runs the game headless from typed commands. The constructor resets the Engine, routes its output
 * to the given writer, opens the prefs file, sets the platform and fresh game statics, and
 * registers every scene and prefab. It then creates appManager, asks for MainMenu and advances one
 * frame. Run hands each trimmed line to Execute, which sets Input state and advances frames. Click
 * and drag first check their target and print a refusal when it fails. Show prints the active
 * texts, buttons and bodies under slash-separated paths, the same paths click and drag accept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace AirHockey.Host
{
    /// <summary>
    /// Does the engine's part: registers the scenes and prefabs, creates the persistent appManager,
    /// opens MainMenu and turns typed commands into a player's input and frames.
    /// </summary>
    public sealed class Game
    {
        /// <summary>
        /// Receives refusals, unknown-command notices and the show listing; the constructor also
        /// hands it to Engine.Out.
        /// </summary>
        readonly TextWriter output;

        public Game(string prefsFile, TextWriter output)
        {
            this.output = output;
            // The reset comes before the output, prefs, statics and registrations below, which are
            // all set after it.
            Engine.Reset();
            Engine.Out = output;
            PlayerPrefs.Open(prefsFile);
            Application.platform = RuntimePlatform.Android;

            // A new process starts with the game's statics fresh.
            AppManager.saveDataManager = new SaveDataManager();
            AppManager.savePlayManager = new SavePlayManager();
            UIChampionshipMenuManager.lastGamePlayedManager = null;
            GamePlayManager.sceneState = SceneState.Setup;

            // Scene builders and prefabs are registered before appManager exists and before
            // MainMenu is requested.
            MenuScenes.Register();
            GameplayScene.Register();

            new GameObject("appManager").AddComponent<AppManager>();
            Application.LoadLevelAsync("MainMenu");
            // The constructor ends by advancing one frame, so the first command arrives after the
            // MainMenu request has had a frame.
            Engine.Frame();
        }

        public void Run(IEnumerable<string> lines)
        {
            foreach (string line in lines)
            {
                // quitRequested is checked before each line, so a quit raised during a frame stops
                // the loop before the next command. Execute returns false only for "quit".
                if (Engine.quitRequested || !Execute(line.Trim()))
                    break;
            }
        }

        bool Execute(string line)
        {
            // Blank lines and lines starting with # produce no frame.
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            // The line is trimmed and non-empty here, so words[0] exists. Only spaces separate
            // words. For "click Canvas/Duel", rest is "Canvas/Duel".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "click":
                    Click(rest);
                    break;
                case "down":
                    // down needs two numbers; with fewer words, words[1] or words[2] throws.
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    Input.mouseDown = true;
                    Engine.Frame();
                    break;
                case "move":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    Engine.Frame();
                    break;
                case "up":
                    // up leaves the pointer where the last down or move put it.
                    Input.mouseUp = true;
                    Engine.Frame();
                    break;
                case "touch":
                    // Only "began", "moved" and "canceled" are matched; any other word, such as
                    // "ended" or a typo, gives Ended.
                    TouchPhase phase = words[2] == "began" ? TouchPhase.Began : words[2] == "moved" ? TouchPhase.Moved : words[2] == "canceled" ? TouchPhase.Canceled : TouchPhase.Ended;
                    Input.SetTouch(int.Parse(words[1], CultureInfo.InvariantCulture), phase, new Vector2(Number(words[3]), Number(words[4])));
                    Engine.Frame();
                    break;
                case "back":
                    // On Android, Unity reports the back button as KeyCode.Escape, so back is sent
                    // as an Escape key release.
                    Input.keysUp.Add(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "drag":
                    // The last word is the offset and everything before it is the path, so a path
                    // may contain spaces. "drag Canvas/Menu/Opponents -330" gives that path and
                    // -330. A rest with no space makes LastIndexOf return -1, and Substring
                    // throws.
                    Drag(rest.Substring(0, rest.LastIndexOf(' ')), Number(words[words.Length - 1]));
                    break;
                case "wait":
                    // wait takes seconds. With a frame time of 1/50 s, "wait 1.5" runs 75 frames.
                    // Math.Round rounds halves to even, and a value under half a frame runs none.
                    int frames = (int)Math.Round(Number(words[1]) / Engine.FrameTime);
                    for (int i = 0; i < frames && !Engine.quitRequested; i++)
                        Engine.Frame();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    // Unknown words run no frame and do not stop the loop.
                    output.WriteLine("unknown command " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any locale; malformed text throws
        /// FormatException.
        /// </summary>
        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        /// <summary>
        /// The first path segment must equal a root's name; Transform.Find resolves the remainder.
        /// Roots are tried in order, so if two share a name, the first whose subtree holds the rest
        /// wins. Returns null when none match.
        /// </summary>
        static GameObject Find(string path)
        {
            foreach (GameObject root in Engine.roots)
            {
                if (path == root.name)
                    return root;
                if (path.StartsWith(root.name + "/"))
                {
                    Transform found = root.transform.Find(path.Substring(root.name.Length + 1));
                    if (found != null)
                        return found.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Besides the button's own flag, a CanvasGroup with interactable off on the button or any
        /// ancestor blocks it.
        /// </summary>
        static bool Interactable(Button button)
        {
            if (!button.interactable)
                return false;
            for (Transform t = button.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: a Button exists, it is active and enabled, then interactable.
        /// onClick runs only when all pass, but the frame after runs either way.
        /// </summary>
        void Click(string path)
        {
            GameObject go = Find(path);
            Button button = go != null ? go.GetComponent<Button>() : null;
            if (button == null)
                output.WriteLine("refused: there is no button " + path);
            else if (!go.activeInHierarchy || !button.enabled)
                output.WriteLine("refused: " + path + " is hidden");
            else if (!Interactable(button))
                output.WriteLine("refused: " + path + " is not interactable");
            else
                button.onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>
        /// What a horizontal list's scroll view triggers do: begin drag, move the content, end drag.
        /// </summary>
        void Drag(string path, float dx)
        {
            GameObject go = Find(path);
            UIHorizontalSelectedItemManager list = go != null ? go.GetComponent<UIHorizontalSelectedItemManager>() : null;
            // Unlike Click, a refused drag advances no frame.
            if (list == null || !go.activeInHierarchy)
            {
                output.WriteLine("refused: there is no horizontal list " + path);
                return;
            }
            // OnBeginDrag and OnEndDrag bracket the content move, so the list sees a whole drag.
            list.OnBeginDrag();
            RectTransform content = list.hlgScroll.GetComponent<RectTransform>();
            // As a scroll view does, the content stops between its first and last item (child 0 is not one).
            int children = content.transform.childCount;
            // The lower bound gives up child 0 and one item width. Take the championship list: 11
            // children and a rect 1815 wide. The bound is -(9)·1815/11 = -1485, nine 165-wide
            // steps from the first opponent to the last.
            float x = Mathf.Clamp(content.offsetMax.x + dx, -(children - 2) * content.rect.width / children, 0);
            // Both offsets get the same x, so the content shifts without changing width.
            content.offsetMax = new Vector2(x, content.offsetMax.y);
            content.offsetMin = new Vector2(x, content.offsetMin.y);
            list.OnEndDrag();
            Engine.Frame();
        }

        void Show()
        {
            output.WriteLine("scene " + Engine.sceneName);
            // The loop walks an array made from roots first, not the live collection.
            foreach (GameObject root in Engine.roots.ToArray())
                Show(root.transform, root.name);
        }

        /// <summary>
        /// Newlines become literal \n so each text stays on one output line; quotes are left as
        /// they are.
        /// </summary>
        static string Escape(string text) { return text.Replace("\n", "\\n"); }

        /// <summary>
        /// An inactive object hides its whole subtree. A Text prints only when enabled, a TextMesh
        /// regardless, and a Rigidbody2D prints its world x and y to two decimals. One node can
        /// print several lines.
        /// </summary>
        void Show(Transform t, string path)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy)
                return;
            Text text = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            Button button = go.GetComponent<Button>();
            Rigidbody2D body = go.GetComponent<Rigidbody2D>();
            if (text != null && text.enabled)
                output.WriteLine("text " + path + " \"" + Escape(text.text) + "\"");
            if (mesh != null)
                output.WriteLine("text " + path + " \"" + Escape(mesh.text) + "\"");
            if (button != null && button.enabled)
                output.WriteLine("button " + path + (Interactable(button) ? "" : " (not interactable)"));
            if (body != null)
                output.WriteLine(string.Format(CultureInfo.InvariantCulture, "body {0} {1:F2} {2:F2}", path, t.position.x, t.position.y));
            foreach (Transform child in t.children.ToArray())
                Show(child, path + "/" + child.name);
        }
    }
}
