/*
 * Adds the ruby collect animation to the RubyItem prefab, sets the scene's starting particle and
 * button state, and renders the running game as lines of text. PlayState reads the camera, car,
 * road, sound, ruby, drift and high-score objects and yields three formatted lines. F and Hex
 * format every value in invariant culture, so the output does not change with the device locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarnoNo;
using UnityEngine;
using static Host.GameData;

namespace Host
{
    /// <summary>The ruby's collect animation and the run as the screen shows it beyond the panels.</summary>
    public sealed partial class Scenes
    {
        private void BuildRubyAnimation()
        {
            // Requires prefabs to already hold a RubyItem entry.
            var animator = prefabs["RubyItem"].gameObject.AddComponent<Animator>();
            animator.behaviours.Add(ScriptableObject.CreateInstance<RubyCollectAnimation>());
            animator.stateLength = 0.5f;
        }

        /// <summary>As the scene file has them: no speed particles until a transition, no-thanks off until revealed.</summary>
        private static void BuildPlayParts(GameManager game, RoadFactory factory)
        {
            // The emission module is a struct, but in Unity its setters write through to the
            // particle system. Setting the rate on this copy still stops the emission.
            var emission = Get<SpeedParticle>(factory, "speedParticle").GetComponent<ParticleSystem>().emission;
            emission.rateOverTime = 0f;
            Get<UnityEngine.UI.Button>(Get<ContinuePanel>(game, "continuePanel"), "noThanksButton").interactable = false;
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is read until it is enumerated. It yields no lines
        /// when there is no main camera or no road has been entered yet.
        /// </summary>
        public static IEnumerable<string> PlayState(GameManager game, Car car, RoadFactory factory)
        {
            var camera = Camera.main;
            if (camera == null || factory.LastEnteredRoad == null) yield break;
            var shake = camera.GetComponent<Shake>().shakeDuration;
            var particles = Object.FindObjectOfType<SpeedParticle>().GetComponent<ParticleSystem>().emission.rateOverTime.constant;
            var trail = Get<TrailRenderer>(car, "carTrail");
            // This reads the alpha of the first perfect road sprite, so the road's list must hold
            // at least one entry.
            var perfect = Get<List<SpriteRenderer>>(factory.LastEnteredRoad, "perfectRoads")[0].color.a;
            yield return F($"  camera {camera.orthographicSize:F2}{(shake > 0f ? " shaking" : "")}  background {Hex(camera.backgroundColor)}  speed particles {particles:F0}  transition {(Get<bool>(car, "isInTransition") ? "on" : "off")}  time x{TimeManager.PlayerTimeMultiplier:F2}");

            var rope = Get<Rope>(car, "rope").GetComponent<SpriteRenderer>().size.y;
            var sound = MonoSingleton<SoundManager>.Instance;
            var screech = Get<SoundObject>(sound, "tireScreeching");
            // Screeching counts only when the sound object exists, is active and enabled, has a
            // volume above zero, and plays one of the tire screech clips.
            bool screeching = screech != null && screech.isActiveAndEnabled && screech.volume > 0f && Get<List<AudioClip>>(sound, "tireScreechingClips").Contains(screech.Clip);
            var drift = Object.FindObjectsOfType<DriftingPoint>().Select(d => Get<TMPro.TextMeshPro>(d, "text").text).FirstOrDefault();
            yield return F($"  streak {game.PerfectStreak}  fever dial {game.FeverDial:F2}  trail {trail.time:F2}s tires {Hex(car.CurrentTrailColor)}  perfect road {perfect:F2}  rope {rope:F2}  pin {(factory.GetActivePin() == null ? "-" : F($"x{factory.GetActivePin().transform.localScale.x:F2}"))}  screech {(screeching ? "on" : "off")}  drifting {drift ?? "-"}");

            var rubies = Object.FindObjectsOfType<RubyItem>();
            // Lists the indices of fully opaque point texts in ascending order, such as "#2 #5".
            var lit = string.Join(" ", Object.FindObjectsOfType<PointIndexText>().Where(p => Get<TMPro.TextMeshPro>(p, "text").color.a >= 1f).Select(p => p.Index).OrderBy(i => i).Select(i => "#" + i));
            var line = Object.FindObjectOfType<HighScoreLine>();
            var best = line == null ? "off" : F($"at ({line.transform.position.x:F2}, {line.transform.position.y:F2}) {line.GetComponent<Animator>().currentStateName}");
            // The mission is shown one-based, so an ActiveMission of 0 prints as 1.
            yield return F($"  arrows {Object.FindObjectsOfType<RoadStraight>().Count(s => s.HasForce)}  rubies {rubies.Count(r => !r.IsCollected)} collecting {rubies.Count(r => r.IsCollected)}  lit {lit}  high-score line {best}  games {game.GameCount}  mission {MonoSingleton<MissionsManager>.Instance.ActiveMission + 1}");
        }

        /// <summary>
        /// Invariant culture keeps the decimal point a dot. For example, 1.5 with F2 prints 1.50
        /// even where the locale would write 1,50.
        /// </summary>
        private static string F(System.FormattableString s) => s.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Opaque colours print as #RRGGBB, and translucent ones add the alpha. For example, (255,
        /// 0, 128, 255) gives #FF0080 and (255, 0, 128, 128) gives #FF008080. A Unity Color passed
        /// in converts implicitly to Color32 first.
        /// </summary>
        private static string Hex(Color32 c) => F($"#{c.r:X2}{c.g:X2}{c.b:X2}{(c.a < 255 ? c.a.ToString("X2") : "")}");
    }
}
