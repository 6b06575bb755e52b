/*
 * Tests of the hex floor, the obstacles, audio, cameras and pooled effects. Helpers read
 * HexManager's hex arrays and the ObstaclesSystem count, and count active clones by name.
 * TdStarted enters VaultDefence and walks the hero out before the game starts.
 */
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using VELTENOR.Entities;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        private static HexagonArrayData Hexes()
        {
            SceneSingletonBehaviour<HexManager>.Instance.GetHexesDataArraysUnsafe(out HexagonArrayData hexes);
            return hexes;
        }

        private static int Count(System.Func<int, bool> cell)
        {
            HexagonArrayData hexes = Hexes();
            // Tests the cell predicate on every index from 0 to 81*81-1, which is 6561 indices.
            return Enumerable.Range(0, 81 * 81).Count(cell);
        }

        private static int Obstacles()
        {
            SystemsManager.Instance.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
            return obstacles.count;
        }

        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        /// <summary>
        /// Counts active objects named name plus "(Clone)", the suffix Unity gives to instantiated
        /// copies; FindObjectsOfType skips inactive objects, so a pooled effect that has been put
        /// away counts as 0.
        /// </summary>
        private static int Active(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");

        // Td: the hero walks out of the bunker for the given time before the game starts.
        private static Session TdStarted(float walk) => Session.AtMainMenu().Do("click Play", "seconds 1", "click VaultDefence", "seconds 1",
            "axis MoveVertical 1", "seconds " + walk.ToString(System.Globalization.CultureInfo.InvariantCulture), "axis MoveVertical 0", "frames 2");

        /// <summary>
        /// Takes the first looping AudioSource under AudioManager as the music player.
        /// </summary>
        private static AudioSource Music() => SceneSingletonBehaviour<AudioManager>.Instance.GetComponentsInChildren<AudioSource>().First(s => s.loop);

        [Fact]
        public void FloorLoadsWavesInTheMenuAndItsWallsFenceTheHeroInWhileTheGameIsPrepared()
        {
            var session = Session.AtMainMenu();
            HexagonArrayData hexes = Hexes();
            // The menu floor has 1261 enabled hexes, and the only obstacles are the four lamps.
            Assert.Equal(1261, Count(i => hexes.enables[i] == Bool.True));
            Assert.Equal(4, Obstacles());

            session.Do("seconds 2");
            // After two more seconds, 120 hexes stand above 0.1 in height.
            Assert.Equal(120, Count(i => hexes.heights[i] > 0.1f));

            session.Do("click Play", "seconds 1", "click Survival", "seconds 0.7");
            // Walls are hexes above a quarter of the dungeon height, and pits are hexes below
            // minus a quarter.
            int walls = Count(i => hexes.heights[i] > DungeonManager.height / 4f), pits = Count(i => hexes.heights[i] < -DungeonManager.height / 4f);
            Assert.Equal(24, walls);
            Assert.True(pits > 0);
            // Every wall and every pit hex is registered as an obstacle on top of the four lamps.
            Assert.Equal(4 + walls + pits, Obstacles());

            session.Do("axis MoveVertical -1", "seconds 1");
            // A second of walking down leaves the hero's z between -3.2 and -2.5, held in by the
            // walls.
            Assert.InRange(SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0).transform.localPosition.z, -3.2f, -2.5f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The hero waits on the ring between the bunker's pit and the arsenal's wall; the bunker's board ring rises under him and carries him.
        [Fact]
        public void TheBunkersBoardRisesUnderTheHeroBesideIt()
        {
            var session = TdStarted(1.5f);
            Assert.Equal(GameState.Started, SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState);
            Assert.True(Hero.IsAlive);

            session.Do("seconds 1.5");
            Assert.True(Hero.IsAlive);
            // After 1.5 seconds more, the hero is above 0.2 in height and no higher than the
            // config's MaxAliveY.
            Assert.InRange(Hero.transform.localPosition.y, 0.2f, Hero.Config.MaxAliveY);
            Assert.Equal(GameState.Started, SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState);
        }

        [Fact]
        public void MenuMusicPlaysWithTheMixerSetFromTheSavedVolumes()
        {
            Session.AtMainMenu();
            var audio = SceneSingletonBehaviour<AudioManager>.Instance;
            // Reads the private mixer field through reflection, which fails with an exception if
            // the field is renamed.
            var mixer = (AudioMixer)typeof(AudioManager).GetField("mixer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
            Assert.Equal("Menu Theme", Music().clip.name);
            Assert.True(Music().isPlaying);
            Assert.False(audio.Paused);
            Assert.True(mixer.GetFloat("MusicVolume", out float music));
            Assert.True(mixer.GetFloat("SoundsVolume", out float sounds));
            // With fresh prefs, both mixer volumes read -10, compared to three decimals.
            Assert.Equal(-10f, music, 3);
            Assert.Equal(-10f, sounds, 3);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void GameMusicPlaysHitsSoundWhereTheyLandAndThePauseSilencesThem()
        {
            // Walks out for 2.2 seconds, then fires down for 2.5 seconds; the hit sounds must play
            // where the shots land, between z 2 and 3.2.
            var session = TdStarted(2.2f).Do("axis AimVertical -1", "seconds 2.5");
            var hits = Object.FindObjectsOfType<AudioSource>().Where(s => s.name == "Sound 3D(Clone)" && s.isPlaying).ToList();
            Assert.StartsWith("Battle Theme", Music().clip.name);
            Assert.NotEmpty(hits);
            Assert.All(hits, s => Assert.InRange(s.transform.localPosition.z, 2f, 3.2f));

            session.Do("click Pause", "frames 1");
            // Pause stops the hit sounds but leaves the music playing.
            Assert.DoesNotContain(hits, s => s.isPlaying);
            Assert.True(Music().isPlaying);

            session.Do("click Resume", "axis AimVertical 0", "seconds 1.5");
            // Once resumed and 1.5 seconds have passed, no 3D sound clone is active.
            Assert.Equal(0, Active("Sound 3D"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MenuCameraFollowsTheHeroAndShakesWhenTheLogoLands()
        {
            // A plain Session with six seconds of play, so the logo hasn't landed yet.
            var session = new Session().Do("seconds 6");
            var brain = Camera.main.GetComponent<CinemachineBrain>();
            var live = (CinemachineVirtualCamera)brain.ActiveVirtualCamera;
            var noise = live.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            Assert.StartsWith("Main Menu", live.name);
            Assert.Equal(new Vector3(0f, 0f, -2f), live.Follow.position);
            Assert.Equal(0f, noise.m_AmplitudeGain);

            // At 7.3 seconds the shake amplitude is above 0.9, and a second later it is back to 0.
            session.Do("seconds 1.3");
            Assert.True(noise.m_AmplitudeGain > 0.9f);
            session.Do("seconds 1");
            Assert.Equal(0f, noise.m_AmplitudeGain);

            var cameras = SceneSingletonBehaviour<CamerasManager>.Instance;
            Assert.Equal(50f, cameras.PostBrightness);
            Assert.False(cameras.PostVignetteEnable);
            Assert.Equal(GamePostEffect.EffectType.None, cameras.PostEffectType);
            Assert.Equal((int)TiltFive.TiltFiveManager2.Instance.allPlayerSettings[0].glassesSettings.cullingMask, Camera.main.cullingMask);
            Assert.False(AutoSingletonBehaviour<PerformanceManager>.Instance.IsEnabledPerfomanceMode);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void GameCamerasFollowThePlayerEffectsComeBackToThePoolAndHitsShowTheVignette()
        {
            // Half a second of firing up leaves pistol muzzle effects active.
            var session = PlayTests.Started("Survival").Do("axis AimVertical 1", "seconds 0.5");
            var live = (CinemachineVirtualCamera)Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera;
            Assert.Equal("Player 1 Monitor Camera(Clone)", live.name);
            Assert.True(Active("PistolShoot") > 0);

            session.Do("axis AimVertical 0", "seconds 1.5");
            // After 1.5 seconds without firing, the shot effects are back in the pool.
            Assert.Equal(0, Active("PistolShoot"));
            Assert.Equal(0, Active("PlayerGetDamage"));

            var cameras = SceneSingletonBehaviour<CamerasManager>.Instance;
            // Waits for up to 600 frames for the vignette, which comes on when the hero is hit.
            for (int frames = 0; frames < 600 && !cameras.PostVignetteEnable; frames++)
            {
                session.Do("frames 1");
            }
            Assert.True(Hero.Hp < Hero.MaxHp);
            Assert.Equal(1, Active("PlayerGetDamage"));
            // A quarter of a second later, the vignette is off again.
            session.Do("seconds 0.25");
            Assert.False(cameras.PostVignetteEnable);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
