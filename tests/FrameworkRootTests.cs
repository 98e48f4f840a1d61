/*
 * Drives standalone components frame by frame in TestWorld: logo bobbing and fading, camera ratio
 * fitting, the string cipher and score hash, texture files and screenshots, the Common assert and
 * log helpers, key-driven panels, colour tweens, the start line, text gradients and the tween
 * samples. The ASSERT and DEBUG symbols set here apply only to this file, and the assert test
 * relies on them. Static state such as the Debug handler and the screen size is restored in
 * finally blocks.
 */
#define ASSERT
#undef DEBUG
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GarnoNo.iTweenSamples;
using GarnoNo.UIGradient;
using GarnoNo;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkRootTests
{
    [Fact]
    public void LogoBobsAndFadesOut()
    {
        TestWorld.Fresh();
        var logo = TestWorld.Add<Logo>();
        logo.sprite = new GameObject("art").AddComponent<Image>();
        logo.sprite.color = new Color(1f, 0.5f, 0f, 1f);
        logo.transform.position = new Vector3(0, 2, 0);
        // After 181 frames the logo has bobbed 0.2 down to y 1.8, and after 180 more it is back at
        // 2.
        TestWorld.Frames(181);
        Assert.Equal(1.8f, logo.transform.position.y, 2);
        TestWorld.Frames(180);
        Assert.Equal(2f, logo.transform.position.y, 2);

        logo.HideText();
        // Partway through the fade only alpha changes: green stays 0.5 and the image stays
        // enabled. Once alpha reaches 0, the image is disabled.
        TestWorld.Frames(7);
        Assert.InRange(logo.sprite.color.a, 0.05f, 0.95f);
        Assert.Equal(0.5f, logo.sprite.color.g);
        Assert.True(logo.sprite.enabled);
        TestWorld.Frames(10);
        Assert.True(new Color(1f, 0.5f, 0f, 0f) == logo.sprite.color);
        Assert.False(logo.sprite.enabled);
    }

    [Fact]
    public void RatioFitterLetterboxesOrWidensForTallScreensOnly()
    {
        // Adds a camera with the fitter and runs one frame so the fitter applies its method.
        Camera Fit(RatioFitter.AdjustMethod method)
        {
            var cam = TestWorld.Add<Camera>();
            cam.gameObject.AddComponent<RatioFitter>().Method = method;
            TestWorld.Frames(1);
            return cam;
        }
        TestWorld.Fresh();
        try
        {
            // 1080×2340 is taller than 9:16. 1080/2340 = 0.4615, and 0.4615/0.5625 = 0.8205, which
            // is the letterbox height; it is centred by putting half the remainder below.
            Screen.width = 1080;
            Screen.height = 2340;
            var rect = Fit(RatioFitter.AdjustMethod.Rect).rect;
            Assert.Equal(0.8205f, rect.height, 3);
            Assert.Equal((1f - rect.height) / 2f, rect.y, 4);
            Assert.Equal(1f, rect.width);
            // In Scale mode the view widens instead. 6.24 is the 5.12 that the 3:4 screen keeps,
            // divided by 0.8205.
            Assert.Equal(6.24f, Fit(RatioFitter.AdjustMethod.Scale).orthographicSize, 2);

            Screen.width = 1536;
            Screen.height = 2048;
            // 1536×2048 (3:4) is wider than 9:16, so Rect leaves the full viewport.
            Assert.Equal(new Rect(0, 0, 1, 1), Fit(RatioFitter.AdjustMethod.Rect).rect);
            Assert.Equal(5.12f, Fit(RatioFitter.AdjustMethod.Scale).orthographicSize);
        }
        finally
        {
            // Screen size is static, so 1080×1920 is put back even on failure.
            Screen.width = 1080;
            Screen.height = 1920;
        }
    }

    [Fact]
    public void CipherRoundTripsAndScoreHashIsKeyedMd5()
    {
        var secret = "name=Ann&score=7919";
        var cipher = StringCipher.Encrypt(secret);
        Assert.NotEqual(secret, cipher);
        // The test expects Decrypt to accept the text with each '+' turned into a space, as form
        // decoding of a URL query does.
        Assert.Equal(secret, StringCipher.Decrypt(cipher.Replace('+', ' ')));
        // The expected hash is MD5 over the UTF-8 bytes of the key followed by the number, in
        // lower-case hex.
        var expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("YOUR_PRIVATE_KEY" + 42))).ToLowerInvariant();
        Assert.Equal(expected, StringCipher.GetMd5Hash(42));
        Assert.NotEqual(StringCipher.GetMd5Hash(42), StringCipher.GetMd5Hash(43));
        var otp = StringCipher.GenerateOTP();
        // Six distinct characters means the code has exactly six places and no repeats.
        Assert.Equal(6, otp.Distinct().Count());
        Assert.All(otp, ch => Assert.True(char.IsLetterOrDigit(ch)));
    }

    [Fact]
    public void TextureIsSavedAndLoadedBack()
    {
        // Fresh hands back a directory, and the screenshot check at the end expects its file there
        // too.
        var dir = TestWorld.Fresh();
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, "icon.png");
        // A missing file reports false and loads as null.
        Assert.False(FileController.isHaveImg(path));
        Assert.Null(FileController.LoadTextureFromFile(path));

        FileController.SaveTextureToFile(new Texture2D(4, 3), path);
        Assert.True(FileController.isHaveImg(path));
        Assert.NotNull(FileController.LoadTextureFromFile(path));
        var bytes = File.ReadAllBytes(path);
        // Saving null leaves the earlier file unchanged, byte for byte.
        FileController.SaveTextureToFile(null, path);
        Assert.Equal(bytes, File.ReadAllBytes(path));
        BaseService.TakeScreenShot();
        Assert.Single(Directory.GetFiles(dir, "Screenshot*.png"));
    }

    [Fact]
    public void AssertsRunUnderAssertAndLogsVanishWithoutDebug()
    {
        var lines = new List<string>();
        var before = UnityEngine.Debug.Handler;
        // Debug.Handler is static, so messages are captured into the list and the old handler is
        // restored in finally.
        UnityEngine.Debug.Handler = (type, message) => lines.Add(message);
        try
        {
            Common.Assert(true);
            // The failure message is formatted with its arguments, giving "bad 7".
            Assert.Equal("bad 7", Assert.Throws<UnityException>(() => Common.Assert(false, "bad {0}", 7)).Message);
            Assert.Throws<UnityException>(() => Common.Assert(false));
            // Neither call may reach the handler, so the list stays empty.
            Common.Log("hidden");
            Common.Warning(false, "hidden");
            Assert.Empty(lines);
        }
        finally
        {
            UnityEngine.Debug.Handler = before;
        }
    }

    [Fact]
    public void ReviewPanelClosesOnBack()
    {
        TestWorld.Fresh();
        var panel = TestWorld.Add<reviewPanel>();
        // Two frames let the panel start, and Escape on the next frame deactivates it.
        TestWorld.Frames(2);
        Assert.True(panel.gameObject.activeSelf);
        Input.PressKey(KeyCode.Escape);
        TestWorld.Frames(1);
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PerfectLightGlowsYellowAndDimsBackToItsSceneColour()
    {
        TestWorld.Fresh();
        var image = TestWorld.Add<Image>("light");
        var start = new Color(0.2f, 0.3f, 0.4f, 1f);
        image.color = start;
        var light = image.gameObject.AddComponent<PerfectLightHandler>();
        // One frame lets the handler start while the image still has its start colour, which Dim
        // later returns to.
        TestWorld.Frames(1);
        light.Light();
        TestWorld.Frames(40);
        Assert.True(Color.yellow == image.color);
        light.Dim();
        TestWorld.Frames(40);
        Assert.True(start == image.color);
    }

    [Fact]
    public void TapPromptsPulseAndSlideIn()
    {
        TestWorld.Fresh();
        var start = TestWorld.Add<TapToStart>();
        Wiring.Fill(start);
        var text = GameData.Get<TMP_Text>(start, "text");
        text.color = new Color(1f, 1f, 0f, 1f);
        // Only alpha pulses: it is 0.3 after 121 frames and back to 1 after 120 more, with blue
        // untouched.
        TestWorld.Frames(121);
        Assert.Equal(0.3f, text.color.a, 2);
        TestWorld.Frames(120);
        Assert.Equal(1f, text.color.a, 2);
        Assert.Equal(0f, text.color.b);

        var restart = TestWorld.Add<TapToRestart>();
        Wiring.Fill(restart);
        var label = GameData.Get<TMP_Text>(restart, "restartText").gameObject;
        label.SetActive(false);
        restart.transform.localPosition = new Vector3(300, 50, 0);
        restart.transform.localScale = new Vector3(1, 0, 1);
        // Pressing T turns the label on at once. The panel then slides to x -100 within 18 frames,
        // keeping y at 50 and restoring scale y to 1, and settles at x 8.
        Input.PressKey(KeyCode.T);
        TestWorld.Frames(1);
        Assert.True(label.activeSelf);
        TestWorld.Frames(18);
        Assert.Equal(-100f, restart.transform.localPosition.x, 0);
        Assert.Equal(50f, restart.transform.localPosition.y);
        Assert.Equal(1f, restart.transform.localScale.y);
        TestWorld.Frames(125);
        Assert.Equal(8f, restart.transform.localPosition.x, 3);
    }

    [Fact]
    public void StartLineStartsTheCameraAndFadesAwayEvenWhenPaused()
    {
        TestWorld.Fresh();
        var cam = TestWorld.Add<Camera2DFollow>("camera");
        cam.transform.position = new Vector3(0, 0, -10);
        // The Car tag, collider and gravity-free body let the car trigger the start line.
        var car = new GameObject("car") { tag = "Car" };
        car.AddComponent<BoxCollider2D>();
        car.AddComponent<Rigidbody2D>().gravityScale = 0f;
        // At y -5 the car is outside the trigger, so after two frames the text is still fully
        // opaque.
        car.transform.position = new Vector3(0, -5, 0);
        GameData.Set(cam, "target", car.transform);
        var line = TestWorld.Add<StartLine>();
        line.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        GameData.Set(line, "cameraFollow", cam);
        Wiring.Fill(line);
        var text = GameData.Get<TextMeshPro>(line, "text");
        text.rectTransform.sizeDelta = new Vector2(2, 1);
        TestWorld.Frames(2);
        Assert.Equal(1f, text.color.a);

        // Moving into the trigger for one frame, then up to 3, starts the camera following upward.
        car.transform.position = Vector3.zero;
        TestWorld.Frames(1);
        car.transform.position = new Vector3(0, 3, 0);
        TestWorld.Frames(10);
        Assert.True(cam.transform.position.y > 0.5f);
        // With time paused the fades still finish. Within 60 frames, text and flag alpha reach 0
        // and the line's x scale reaches 0, while the object stays active.
        Time.timeScale = 0f;
        TestWorld.Frames(60);
        Assert.Equal(0f, text.color.a, 3);
        Assert.Equal(0f, GameData.Get<SpriteRenderer>(line, "flag").color.a, 3);
        Assert.Equal(new Vector3(0, 1, 1), GameData.Get<SpriteRenderer>(line, "line").transform.localScale);
        Assert.True(line.gameObject.activeSelf);
        // 15 frames later the text size has grown to 10×5 and the object is deactivated.
        TestWorld.Frames(15);
        Assert.Equal(new Vector2(10, 5), text.rectTransform.sizeDelta);
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void TextGradientRunsAlongItsAngleAndSetDirtyRebuildsEachFrame()
    {
        TestWorld.Fresh();
        var text = TestWorld.Add<Text>("label");
        text.text = "ab";
        var gradient = text.gameObject.AddComponent<UITextGradient>();
        gradient.m_angle = 90f;
        gradient.m_color1 = Color.red;
        gradient.m_color2 = Color.blue;
        // SetDirty on the text makes gradient field changes show up on the next frame without
        // other calls.
        text.gameObject.AddComponent<SetDirty>().m_graphic = text;
        TestWorld.Frames(1);
        Color32[] Colours() => text.builtVertices.Select(v => v.color).ToArray();
        // "ab" gives two quads of four vertices each.
        Assert.Equal(8, Colours().Length);
        // At 90° the first two vertices of each quad take colour 1 and the last two take colour 2.
        Assert.All(new[] { 0, 1, 4, 5 }, i => Assert.Equal((Color32)Color.red, Colours()[i]));
        Assert.All(new[] { 2, 3, 6, 7 }, i => Assert.Equal((Color32)Color.blue, Colours()[i]));

        // At 0° the gradient runs sideways: vertex 0 takes colour 2, and vertices 1 and 6 take
        // colour 1.
        gradient.m_angle = 0f;
        gradient.m_color1 = Color.green;
        TestWorld.Frames(1);
        Assert.Equal((Color32)Color.blue, Colours()[0]);
        Assert.Equal((Color32)Color.green, Colours()[1]);
        Assert.Equal((Color32)Color.green, Colours()[6]);
    }

    [Fact]
    public void SamplesRunTheirOneLineExamples()
    {
        TestWorld.Fresh();
        var move = TestWorld.Add<MoveSample>();
        var turn = TestWorld.Add<RotateSample>();
        // The frame counts land on the samples' turning points. x reaches 2 after 67 frames and
        // returns to 0 after 133. The rotation points up along z after 85 frames and back along y
        // after 169.
        TestWorld.Frames(67);
        Assert.Equal(2f, move.transform.position.x, 2);
        TestWorld.Frames(18);
        Assert.Equal(1f, turn.transform.up.z, 3);
        TestWorld.Frames(48);
        Assert.Equal(0f, move.transform.position.x, 2);
        TestWorld.Frames(36);
        Assert.Equal(1f, turn.transform.up.y, 3);
    }
}
