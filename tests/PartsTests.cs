/*
 * Component tests run inside a GameRun, which steps time with wait commands; they check either
 * fields or the Screen text. The CSV tests call the parser directly, and one of them points the
 * engine's paths at a scratch folder, which it deletes afterwards.
 */
using System.IO;
using SolneDex;
using SolneDex.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts the scenes hold apart from the flows: the flashing Play button, the story cut scene, the logo, the
    /// texture cache, the CSV reader, the wrapping layout element and the physics toggle.
    /// </summary>
    public class PartsTests
    {
        [Fact]
        public void PlayButtonStartsFlashingAfterFiveSeconds()
        {
            using var run = new GameRun();
            run.Do("wait 1");
            var flash = Object.FindObjectOfType<PlayBtnAnimation>();
            // For four seconds at about 30 frames a second the button must not flash. It then has
            // up to 60 more seconds to start, checked every frame.
            for (int i = 0; i < 4 * 30; i++)
            {
                run.Do("wait 0.0333");
                Assert.False(flash.isPlaying());
            }
            bool flashed = false;
            for (int i = 0; i < 60 * 30 && !flashed; i++)
            {
                run.Do("wait 0.0333");
                flashed = run.Screen().Contains("button Play (flashing)");
            }
            Assert.True(flashed);
        }

        [Fact]
        public void CutSceneTypesItsDialogsATapSkipsAStepAndSkipEndsIt()
        {
            using var run = new GameRun();
            run.Do("wait 0.1");
            var cutScene = Object.FindObjectOfType<SImpleCutScene>();
            int completed = 0;
            // The listener counts completions, so the test can check that Skip fires onCompleted
            // exactly once.
            cutScene.onCompleted.AddListener(() => completed++);
            // After 3.3 s the first line is still typing: it begins "The b" but is not complete
            // yet.
            run.Do("wait 3.3");
            Assert.Matches("text Line1: The b", run.Screen());
            Assert.DoesNotContain("The bubbles have trapped the forest animals.", run.Screen());
            // A tap finishes the line being typed at once.
            run.Do("click StoryPanel");
            Assert.Contains("text Line1: The bubbles have trapped the forest animals.", run.Screen());
            // The second line appears within five seconds and is still shown five seconds later. A
            // tap then removes it within 0.2 s.
            run.Do("wait 5");
            Assert.Contains("text Line2: Only you can set them free!", run.Screen());
            run.Do("wait 5");
            Assert.Contains("Only you can set them free!", run.Screen());
            run.Do("click StoryPanel", "wait 0.2");
            Assert.DoesNotContain("Only you can set them free!", run.Screen());
            // Skip fires completion once, and within a second the cut scene object is destroyed
            // and the Skip button is gone.
            run.Do("click Skip");
            Assert.Equal(1, completed);
            run.Do("wait 1");
            Assert.True(cutScene == null);
            Assert.DoesNotContain("Skip", run.Screen());
            var text = new GameObject("Typed").AddComponent<Text>();
            // Forty characters at speed 10 give about ten characters a second, so after one second
            // the text holds 9 to 11 characters.
            var typing = new SolneDex.SeqAction.TextTypeWriteEffectAction { m_text = text, m_content = new string('x', 40), m_speed = 10 };
            text.StartCoroutine(typing.RunWraper());
            run.Do("wait 1");
            Assert.InRange(text.text.Length, 9, 11);
        }

        [Fact]
        public void LogoShowsTheStreamedPictureCoveringTheCanvasUntilHidden()
        {
            using var run = new GameRun();
            var logo = Object.FindObjectOfType<MainLogoUI>();
            Assert.False(logo.IsShow());
            // Half a second after ShowLogo the logo is shown, its camera is on and a sprite is
            // loaded.
            logo.ShowLogo();
            run.Do("wait 0.5");
            Assert.True(logo.IsShow());
            Assert.True(logo.m_camera.enabled);
            Sprite picture = logo.m_backgroundRenderer.sprite;
            Assert.NotNull(picture);
            Vector2 canvas = logo.m_canvas.GetComponent<RectTransform>().rect.size;
            Vector2 image = logo.m_backgroundRenderer.rectTransform.rect.size;
            // The scale is the larger of the two canvas-to-image ratios, so the picture covers the
            // canvas on both axes. For example, a 1080×1920 canvas over a 1000×1000 image gives
            // max(1.08, 1.92) = 1.92, and the image becomes 1920×1920.
            float scale = Mathf.Max(canvas.x / image.x, canvas.y / image.y);
            Assert.Equal(scale, logo.m_backgroundRenderer.rectTransform.localScale.x, 3);
            Assert.True(image.x * scale >= canvas.x - 0.01f && image.y * scale >= canvas.y - 0.01f);
            // Hiding clears the sprite; the test expects both the sprite and its texture to
            // compare as null afterwards.
            logo.HideLogo();
            run.Do("wait 0.5");
            Assert.False(logo.IsShow());
            Assert.Null(logo.m_backgroundRenderer.sprite);
            Assert.True(picture == null && picture.texture == null);
        }

        [Fact]
        public void TextureManagerLoadsOnceCachesAndReleases()
        {
            using var run = new GameRun();
            var manager = TextureManager.Instance;
            string path = GameUtil.GetStreamAssetFullPath("MainMenu", "menu_scene.jpg");
            Texture2D first = null, second = null;
            // While the file is loading, LoadTexSync returns null and queues each callback. Both
            // callbacks get the texture, named after the file, once the load finishes.
            Assert.Null(manager.LoadTexSync(path, t => first = t));
            Assert.Null(manager.LoadTexSync(path, t => second = t));
            Assert.Null(first);
            run.Do("wait 0.2");
            Assert.Equal("menu_scene", first.name);
            Assert.Equal("menu_scene", second.name);
            Texture2D cached = manager.GetTexture(path);
            Assert.NotNull(cached);
            Assert.Same(cached, first);
            // Once cached, the texture is returned directly and the callback is not called.
            // ReleaseTexture then drops the cache entry.
            Assert.Same(cached, manager.LoadTexSync(path, t => Assert.Fail("cached textures need no callback")));
            manager.ReleaseTexture(path);
            Assert.Null(manager.GetTexture(path));
        }

        [Fact]
        public void CsvRowsSplitOnSeparatorsAndLineBreaksOutsideQuotes()
        {
            // The input has three rows. A quoted field keeps its comma and turns each doubled
            // quote into one quote, and a quoted line break stays inside the field.
            var rows = CsvParser.ReadCSV("name,desc\nfire,\"burns, then \"\"goes\"\"\"\nlava,\"a\nb\"\n");
            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { "name", "desc" }, rows[0]);
            Assert.Equal(new[] { "fire", "burns, then \"goes\"" }, rows[1]);
            Assert.Equal(new[] { "lava", "a\nb" }, rows[2]);
            // With ';' as the separator, commas are plain text. A pair of quotes gives an empty
            // field, and four quotes give a field holding one quote.
            Assert.Equal(new[] { "a", "b,c" }, CsvParser.ReadCSV("a;b,c", ';')[0]);
            Assert.Equal(new[] { "", "\"" }, CsvParser.ReadCSV("\"\",\"\"\"\"")[0]);
            // Any of the words may match, ignoring case: "BOTTLE" is found in "Magic Bottle", but
            // "lava" is not.
            Assert.True(CsvParser.ArrayContains("Magic Bottle", "x", "BOTTLE"));
            Assert.False(CsvParser.ArrayContains("Magic Bottle", "lava"));
        }

        [Fact]
        public void CsvFileFromResourcesHasItsLineBreaksMadeAlike()
        {
            string dir = GameRun.NewDataDir();
            Directory.CreateDirectory(dir);
            // The file mixes \r\n and a lone \r. ReadCSVfile returns both as \n, so the parser
            // reads three rows.
            File.WriteAllText(Path.Combine(dir, "Items.csv"), "a,b\r\nc,d\re,f");
            // The engine's three paths point at the scratch folder, so "Items" is found there and
            // "Missing" gives null.
            Engine.SetPaths(dir, dir, dir);
            Assert.Equal("a,b\nc,d\ne,f", CsvParser.ReadCSVfile("Items"));
            Assert.Equal(3, CsvParser.ReadCSV(CsvParser.ReadCSVfile("Items")).Count);
            Assert.Null(CsvParser.ReadCSVfile("Missing"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void WrappingElementIsAsLargeAsItsChildren()
        {
            using var run = new GameRun();
            var go = new GameObject("Wrap", typeof(RectTransform));
            var wrap = go.AddComponent<WrapChildrenElement>();
            RectTransform Child(Vector2 at, Vector2 size, Vector2 pivot)
            {
                var c = (RectTransform)new GameObject("Child", typeof(RectTransform)).transform;
                c.SetParent(go.transform, false);
                c.sizeDelta = size;
                c.pivot = pivot;
                c.anchoredPosition = at;
                return c;
            }
            // The first child has a centred pivot at x 100 with size 50×20, so it spans x 75..125
            // and y -10..10. The second child is pivoted at its lower-left corner at (-10, 40)
            // with size 30×30, so it spans x -10..20 and y 40..70.
            Child(new Vector2(100, 0), new Vector2(50, 20), new Vector2(0.5f, 0.5f));
            Child(new Vector2(-10, 40), new Vector2(30, 30), new Vector2(0, 0));
            wrap.CalculateLayoutInputHorizontal();
            wrap.CalculateLayoutInputVertical();
            // Width 125 - (-10) = 135 and height 70 - (-10) = 80: the element spans from the
            // lowest to the highest child edge. The min width equals the preferred width.
            Assert.Equal(125 + 10, wrap.preferredWidth, 3);
            Assert.Equal(wrap.preferredWidth, wrap.minWidth);
            Assert.Equal(70 + 10, wrap.preferredHeight, 3);
        }

        [Fact]
        public void PhysicsToggleSwitchesItsBodysSimulation()
        {
            using var run = new GameRun();
            var go = new GameObject("Body");
            var body = go.AddComponent<Rigidbody2D>();
            var toggle = go.AddComponent<PhysicsSimlateToggle>();
            // By the next frame the new toggle has turned simulation off on its body. Setting
            // simulate to true turns it back on.
            run.Do("wait 0.1");
            Assert.False(body.simulated);
            toggle.simulate = true;
            run.Do("wait 0.1");
            Assert.True(body.simulated);
        }
    }
}
