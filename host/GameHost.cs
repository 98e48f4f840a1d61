using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Does Unity's part: sets the project settings, loads the scenes, runs frames of 1/60 s and
    /// turns command lines into a finger on the screen, button presses, typing and keys.
    /// </summary>
    public sealed class GameHost
    {
        public const float FrameTime = 1f / 60f;
        private static readonly Vector2 Finger = new Vector2(Screen.width * 0.5f, Screen.height * 0.4f);

        private readonly TextWriter output;
        private TextWriter capture;

        public GameHost(string dataFolder, int seed = 1, string serverUrl = null, TextWriter output = null)
        {
            this.output = output ?? Console.Out;
            Engine.Reset();
            SdkStandIn.Reset();
            Debug.Handler = Log;
            Directory.CreateDirectory(dataFolder);
            // Points PlayerPrefs away and back, so the saved file is read again rather than a cache.
            Application.persistentDataPath = Path.Combine(dataFolder, "none");
            PlayerPrefs.HasKey(string.Empty);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            UnityEngine.Random.InitState(seed);

            LayerMask.SetLayerName(8, "Road");
            LayerMask.SetLayerName(9, "DeactiveRoad");
            LayerMask.SetLayerName(10, "OverRoad");
            Physics2D.IgnoreLayerCollision(0, LayerMask.NameToLayer("DeactiveRoad"));
            SortingLayer.NameToID("Road");
            SortingLayer.NameToID("OverRoad");

            PointAt(serverUrl);
            BeginScenceController.isViewedAds = false;

            new Scenes().Register();
            SceneManager.LoadScene(0);
            Engine.Step(FrameTime);
        }

        /// <summary>The game server setting: identifiers first (SetUrl fills them only while the address is empty), then the address.
        /// HTTPControllerScript is internal to the game's assembly, so its statics are reached by name.</summary>
        public static void PointAt(string serverUrl)
        {
            var http = typeof(BaseService).Assembly.GetType("HTTPControllerScript", true);
            http.GetField("urlRequest").SetValue(null, null);
            http.GetMethod("SetUrl").Invoke(null, null);
            if (!string.IsNullOrEmpty(serverUrl)) http.GetField("urlRequest").SetValue(null, serverUrl.TrimEnd('/'));
        }

        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null) Execute(line);
            Quit();
        }

        /// <summary>Runs one command line and returns what it printed (log lines included).</summary>
        public string Execute(string commandLine)
        {
            var text = new StringWriter();
            capture = text;
            try { Dispatch(commandLine.Trim()); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                text.WriteLine("error: " + e.Message);
            }
            finally { capture = null; }
            output.Write(text.ToString());
            return text.ToString();
        }

        public void Quit()
        {
            Engine.Quit();
            output.WriteLine($"[{Time.time:F2}] quit");
        }

        private void Dispatch(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            var args = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (args[0])
            {
                case "wait": Wait(float.Parse(args[1], CultureInfo.InvariantCulture)); break;
                case "hold": Input.SetPointer(true, Finger); break;
                case "release": Input.SetPointer(false, Finger); break;
                case "tap": Tap(args[1]); break;
                case "type": Type(args[1], args.Length > 2 ? args[2] : string.Empty); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(args[1], true)); break;
                case "pause": Engine.SendToAll("OnApplicationPause", true); break;
                case "resume": Engine.SendToAll("OnApplicationPause", false); break;
                case "screen": ShowScreen(); break;
                case "quit": Quit(); break;
                default: Print("unknown command: " + args[0]); break;
            }
        }

        private void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Engine.Step(FrameTime);
        }

        /// <summary>A finger down and up on the object: its click handler (itself or a parent) gets the click.</summary>
        private void Tap(string name)
        {
            var target = Named(name).FirstOrDefault(go => ClickHandler(go) != null);
            if (target == null) { Print($"tap: no active {name} takes taps"); return; }
            var handler = ClickHandler(target);
            var selectable = handler.GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable()) { Print($"tap: {name} is not interactable"); return; }
            var data = new PointerEventData(EventSystem.current) { position = Finger, button = PointerEventData.InputButton.Left };
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(handler, data, ExecuteEvents.pointerClickHandler);
            Print("tap " + name);
        }

        private static GameObject ClickHandler(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponents<Component>().Any(c => c is IPointerClickHandler && (!(c is Behaviour b) || b.isActiveAndEnabled)))
                    return t.gameObject;
            return null;
        }

        private void Type(string name, string text)
        {
            foreach (var go in Named(name))
            {
                var field = go.GetComponent<InputField>();
                var tmpField = go.GetComponent<TMP_InputField>();
                Selectable selectable = field != null ? field : tmpField;
                if (selectable == null) continue;
                if (!selectable.IsInteractable()) { Print($"type: {name} is not interactable"); return; }
                if (field != null) { field.ActivateInputField(); field.text = text; field.DeactivateInputField(); }
                else { tmpField.ActivateInputField(); tmpField.text = text; tmpField.DeactivateInputField(); }
                Print($"type {name} \"{text}\"");
                return;
            }
            Print($"type: no active input field {name}");
        }

        private static IEnumerable<GameObject> Named(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject);

        /// <summary>What the phone shows: the panels with their texts and buttons, the score, the car and the road around it.</summary>
        private void ShowScreen()
        {
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name);
            Print($"screen at {Time.time:F2}s, scenes: {string.Join(", ", scenes)}");
            foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null))
            {
                foreach (Transform panel in canvas.transform)
                {
                    if (!panel.gameObject.activeInHierarchy) continue;
                    var items = panel.GetComponentsInChildren<Component>().Select(Describe).Where(s => s != null).ToList();
                    if (items.Count > 0) Print($"  {canvas.name}/{panel.name}: {string.Join("  ", items)}");
                }
            }

            var user = CarUserDataManager.Instance;
            var game = MonoSingleton<GameManager>.Instance;
            if (user != null) Print($"  currency {user.Currency}  best {user.HighScore}");
            Print($"  music {SoundController.isMusic}  sound {SoundController.isSound}  playing {string.Join(", ", UnityEngine.Object.FindObjectsOfType<SoundObject>().Select(o => o.Clip.name))}");
            if (game == null) return;
            Print($"  score {game.Score}  started {game.IsStarted}  finished {game.IsFinished}  fever {game.IsFeverMode}");
            var car = UnityEngine.Object.FindObjectOfType<Car>();
            var factory = MonoSingleton<RoadFactory>.Instance;
            if (car == null || factory == null) return;
            var p = car.transform.position;
            Print($"  car at ({p.x:F2}, {p.y:F2}) heading {car.transform.eulerAngles.z:F0}  roped {car.HasActiveRopeConnection}");
            foreach (var line in Scenes.PlayState(game, car, factory)) Print(line);
            foreach (var road in UnityEngine.Object.FindObjectsOfType<RoadObject>().OrderBy(r => (r.transform.position - p).sqrMagnitude).Take(5))
            {
                var s = road.transform.position; var e = road.GetEndPoint().position;
                var index = road is RoadTurn ? " #" + GameData.Get<PointIndexText>(road, "RoadIndexText").Index : string.Empty;
                var state = road == factory.LastEnteredRoad ? " (car on it)" : road.Pin != null && factory.GetActivePin() == road.Pin ? " (active pin)" : string.Empty;
                Print($"  road {road.GetRoadType()}{index} ({s.x:F2}, {s.y:F2}) -> ({e.x:F2}, {e.y:F2}) heading {road.GetEndPoint().eulerAngles.z:F0} {LayerMask.LayerToName(road.gameObject.layer)}{state}");
            }
        }

        private static string Describe(Component c)
        {
            switch (c)
            {
                case Selectable s: return $"[{s.name}{(s.IsInteractable() ? "" : " off")}]";
                case TMP_Text t when t.enabled && t.text.Length > 0 && !(t.transform.parent != null && t.transform.parent.GetComponent<Selectable>() != null): return $"\"{t.text}\"";
                case Text t when t.enabled && t.text.Length > 0: return $"\"{t.text}\"" + (t.color == Color.white ? "" : Hex(t.color));
                case Image i when i.fillAmount < 1f: return $"{i.name} {i.fillAmount * 100f:F0}%";
                default: return null;
            }
        }

        private static string Hex(Color32 c) => $"#{c.r:X2}{c.g:X2}{c.b:X2}";

        private void Print(string line) => (capture ?? output).WriteLine(line);

        private void Log(LogType type, string message) =>
            Print($"[{Time.time:F2}] {(type == LogType.Log ? "" : type + ": ")}{message}");
    }
}
