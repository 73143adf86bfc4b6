/*
 * Each test builds its own objects, adds one component, advances the engine a frame or more and
 * checks what it drew, moved, merged, showed or played. xUnit makes a new instance for every test,
 * so the constructor runs ResetGame and Engine.Reset before each one; only the dialog test also
 * starts a Play.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Components on objects that the test makes, run for a frame by the stand-in engine.
/// </summary>
public class ComponentTests
{
    public ComponentTests()
    {
        Play.ResetGame();
        Engine.Reset();
    }

    [Fact]
    public void HitPointDrawsTheBlackBarThenTheRedOneCutToHP()
    {
        GameObject kObject = new GameObject("Enemy");
        kObject.transform.position = new Vector3(30, 5, 40);
        HitPoint kHitPoint = kObject.AddComponent<HitPoint>();
        kHitPoint.BloodRed = new Texture2D(200, 10);
        kHitPoint.BloodBlack = new Texture2D(200, 12);
        // HP 50 halves the red bar to 100 of its texture's 200 pixels, height 10, while the black
        // one keeps its full 200 by 12; both start at the object's x 30 and y 5.
        kHitPoint.HP = 50;
        Engine.Frame();

        Assert.Equal(2, GUI.Drawn.Count);
        Assert.Same(kHitPoint.BloodBlack, GUI.Drawn[0].Image);
        Assert.Equal(new Rect(30, 5, 200, 12), GUI.Drawn[0].Position);
        Assert.Same(kHitPoint.BloodRed, GUI.Drawn[1].Image);
        Assert.Equal(new Rect(30, 5, 100, 10), GUI.Drawn[1].Position);
    }

    [Fact]
    public void MuzzleFlashScalesUniformlyAndTurnsAboutZOnly()
    {
        GameObject kObject = new GameObject("Flash");
        kObject.transform.localEulerAngles = new Vector3(10, 20, 0);
        kObject.AddComponent<MuzzleFlashAnimate>();
        for (int i = 0; i < 5; ++i)
        {
            Engine.Frame();
            Vector3 kScale = kObject.transform.localScale, kAngles = kObject.transform.localEulerAngles;
            Assert.InRange(kScale.x, 0.5f, 1.5f);
            Assert.Equal(kScale.x, kScale.y);
            Assert.Equal(kScale.x, kScale.z);
            // The third argument is decimal places: x and y must hold 10 and 20 to three places,
            // while only z turns, within 0 to 90 plus 0.01 of float slack.
            Assert.Equal(10, kAngles.x, 3);
            Assert.Equal(20, kAngles.y, 3);
            Assert.InRange(kAngles.z, 0f, 90.01f);
        }
    }

    /// <summary>
    /// Builds a child of _kRoot holding one triangle whose vertices are weighted fully to bone i %
    /// _iBones, so two bones give 0, 1, 0 and one bone 0, 0, 0; only the first bone is moved to the
    /// part's position.
    /// </summary>
    static SkinnedMeshRenderer Part(GameObject _kRoot, string _sName, Vector3 _kPosition, int _iBones, Texture2D _kTexture)
    {
        GameObject kPart = new GameObject(_sName);
        kPart.transform.parent = _kRoot.transform;
        kPart.transform.position = _kPosition;
        SkinnedMeshRenderer kRenderer = kPart.AddComponent<SkinnedMeshRenderer>();
        kRenderer.sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) },
            uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) },
            triangles = new[] { 0, 1, 2 },
            boneWeights = Enumerable.Range(0, 3).Select(i => new BoneWeight { boneIndex0 = i % _iBones, weight0 = 1 }).ToArray(),
        };
        kRenderer.bones = Enumerable.Range(0, _iBones).Select(i => new GameObject(_sName + "Bone" + i).transform).ToArray();
        kRenderer.bones[0].position = _kPosition;
        kRenderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = _kTexture };
        return kRenderer;
    }

    [Fact]
    public void SkinnedMeshCombinerMergesTheChildrenIntoOneRendererWithAnAtlas()
    {
        GameObject kRoot = new GameObject("Body");
        Texture2D kRed = new Texture2D(4, 4), kBlue = new Texture2D(2, 2);
        kRed.SetPixel(3, 3, new Color(1, 0, 0));
        kBlue.SetPixel(1, 1, new Color(0, 0, 1));
        SkinnedMeshRenderer kArm = Part(kRoot, "Arm", new Vector3(10, 0, 0), 2, kRed);
        SkinnedMeshRenderer kLeg = Part(kRoot, "Leg", new Vector3(0, 0, 5), 1, kBlue);
        kRoot.AddComponent<SkinnedMeshCombiner>();
        Engine.Frame();

        SkinnedMeshRenderer kOne = kRoot.GetComponent<SkinnedMeshRenderer>();
        Mesh kMesh = kOne.sharedMesh;
        // Vertices are moved by their part's position: the arm's (1,0,0) plus (10,0,0) gives
        // (11,0,0), and the leg's (0,1,0) plus (0,0,5) gives (0,1,5) at index 5.
        Assert.Equal(new Vector3(11, 0, 0), kMesh.vertices[1]);
        Assert.Equal(new Vector3(0, 1, 5), kMesh.vertices[5]);
        // The leg's indices 0, 1, 2 come after the arm's three vertices, so they shift by 3.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, kMesh.triangles);
        Assert.Equal(kArm.bones.Concat(kLeg.bones), kOne.bones);
        // Bone indices shift the same way: the arm's 0, 1, 0 stay, and the leg's 0s become 2,
        // after the arm's two bones.
        Assert.Equal(new[] { 0, 1, 0, 2, 2, 2 }, kMesh.boneWeights.Select(w => w.boneIndex0));
        Assert.Equal(3, kMesh.bindposes.Length);
        // The first bind pose is the inverse of the arm's first bone at (10,0,0), so it maps the
        // origin to (-10,0,0).
        Assert.Equal(new Vector3(-10, 0, 0), kMesh.bindposes[0].MultiplyPoint3x4(Vector3.zero));

        Assert.Equal("Diffuse", kOne.sharedMaterial.shader.name);
        Texture2D kAtlas = (Texture2D)kOne.sharedMaterial.mainTexture;
        // The atlas must hold both textures, 4 and 2 pixels wide, laid along one axis.
        Assert.True(kAtlas.width >= 6 || kAtlas.height >= 6);
        Vector2 kRedCorner = kMesh.uv[1], kBlueCorner = kMesh.uv[5];
        // Each check reads the last pixel inside a part's rect: the arm's uv[1] and uv[2] were
        // (1,0) and (0,1), so scaling by the atlas size and subtracting 1 lands on the red pixel
        // set at (3,3); uv[4] and uv[5] do the same for the leg's blue one.
        Assert.Equal(new Color(1, 0, 0), kAtlas.GetPixel((int)(kRedCorner.x * kAtlas.width) - 1, (int)(kMesh.uv[2].y * kAtlas.height) - 1));
        Assert.Equal(new Color(0, 0, 1), kAtlas.GetPixel((int)(kMesh.uv[4].x * kAtlas.width) - 1, (int)(kBlueCorner.y * kAtlas.height) - 1));
        // A destroyed object converts to false, so both parts were removed after the merge.
        Assert.False(kArm.gameObject);
        Assert.False(kLeg.gameObject);

        // A part with no texture keeps the rects in step with the parts after it.
        kRoot = new GameObject("Bare");
        Part(kRoot, "Arm", Vector3.zero, 1, null);
        Part(kRoot, "Leg", Vector3.zero, 1, kBlue);
        kRoot.AddComponent<SkinnedMeshCombiner>();
        Engine.Frame();
        kOne = kRoot.GetComponent<SkinnedMeshRenderer>();
        kAtlas = (Texture2D)kOne.sharedMaterial.mainTexture;
        Assert.Equal(new Color(0, 0, 1), kAtlas.GetPixel((int)(kOne.sharedMesh.uv[4].x * kAtlas.width) - 1, (int)(kOne.sharedMesh.uv[5].y * kAtlas.height) - 1));
    }

    [Fact]
    public void TheYesNoDialogShowsItsLabelsAndEachButtonHidesItAndRunsItsHandler()
    {
        Play kPlay = new Play();
        kPlay.Do("frames 3");
        string sAnswer = null;
        // Null for the No label leaves its text as "Label"; the Yes handler receives the tapped
        // button's object, named Yes.
        SingletonObject<DialogBoxCtrl>.GetInst().Show2Button("Buy", null, go => sAnswer = "yes " + go.name, go => sAnswer = "no");
        string sShow = kPlay.Show();
        Assert.Contains("DialogBox/MessageBoxYesNo", sShow);
        Assert.Contains("Yes/Label: Buy", sShow);
        Assert.Contains("No/Label: Label", sShow);

        Assert.DoesNotContain("MessageBoxYesNo", kPlay.Do("tap MessageBoxYesNo/Anchor/Yes", "show"));
        Assert.Equal("yes Yes", sAnswer);
        // With both handlers null, the tap on No must still hide the dialog and leave sAnswer as
        // the Yes handler set it.
        SingletonObject<DialogBoxCtrl>.GetInst().Show2Button(null, "Later", null, null);
        kPlay.Do("tap MessageBoxYesNo/Anchor/No");
        Assert.Equal("yes Yes", sAnswer);
        Assert.DoesNotContain("MessageBoxYesNo", kPlay.Show());
    }

    [Fact]
    public void AudioGoesThroughTheAudioObjectAndIsSilentWithoutIt()
    {
        // With no object named Audio yet, these two calls must return without error.
        SingletonObject<AuidoManager>.GetInst().AudioPlay("clear");
        SingletonObject<AuidoManager>.GetInst().Reset();

        GameObject kAudio = new GameObject("Audio");
        AudioSource kSource = kAudio.AddComponent<AudioSource>();
        // AudioPlay picks the clip named "clear", the second in Clips, and plays it through the
        // same object's AudioSource.
        kAudio.AddComponent<AudioController>().Clips = new[] { new AudioClip { name = "shoot" }, new AudioClip { name = "clear" } };
        SingletonObject<AuidoManager>.GetInst().AudioPlay("clear");
        Assert.Equal("clear", kSource.clip.name);
        Assert.True(kSource.isPlaying);
        SingletonObject<AuidoManager>.GetInst().Reset();
        Assert.False(kSource.isPlaying);
    }
}
