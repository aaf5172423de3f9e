// The colour effects on the town's main camera, the texture combiner on the player body,
// the grass in the town, and the demo level's components, each through the real classes as the scene
// joins them; plus Clip2Tri's union and triangulation called as a library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ClipperLib;
using GameHost;
using Poly2Tri;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance of this class for each test and calls Dispose after it, so the
    /// disconnect runs once per test, whether the test passed or failed.
    /// </summary>
    public class GraphicsTests : IDisposable
    {
        // A world left connected would stay in the room as another player in later tests.
        public void Dispose()
        {
            // The null check covers tests that never enter a world and so never set up a network
            // controller.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>A fresh start in the graphics demo level.</summary>
        static GameObject Demo(string name = null)
        {
            // Clears what the engine loop recorded, including the exceptions that NoExceptions
            // later inspects, so no earlier test's objects or errors carry over.
            EngineLoop.Reset();
            // Commands writes to the same StringWriter as World, so anything printed from either
            // side appears in one output.
            World.Output = new StringWriter();
            Commands.Output = World.Output;
            Scenes.Build(Scenes.GraphicsLevel);
            // One frame runs before the lookup, so the scene's objects have started before a test
            // reads or changes them.
            Commands.Frame();
            // Callers that only need the level loaded pass no name and get null back.
            return name == null ? null : GameObject.Find(name);
        }

        /// <summary>
        /// Shorthand for running n frames in a row through the command layer.
        /// </summary>
        static void Frames(int n) => Commands.Frames(n);

        /// <summary>
        /// Compares the absolute difference with the tolerance. For example, expected 0.05 and
        /// actual 0.05003 pass under the default 1e-4.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 1e-4f) =>
            Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);

        /// <summary>
        /// Vectors pass when the length of their difference is within the tolerance, so the error
        /// from all three axes together must fit in it.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
            Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", got " + actual);

        /// <summary>
        /// Fails if the engine loop recorded any exception since the last Reset, including
        /// exceptions thrown inside component callbacks.
        /// </summary>
        static void NoExceptions() => Assert.Empty(EngineLoop.Exceptions);

        // ---- colour effects ----

        static Material Of(CC_Base effect) =>
            (Material)typeof(CC_Base).GetField("_material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(effect);

        [Fact]
        public void ColourEffectsOnTheMainCameraSetTheirShaderValuesEachFrame()
        {
            // Entering a world puts the player in the town, and Camera.main must then resolve to
            // the object named MainCamera that carries the effects.
            World.EnterWorld("g1");
            var cam = Camera.main.gameObject;
            Assert.Equal("MainCamera", cam.name);
            // Every effect type listed in Scenes.ColourEffects must still be enabled after entry;
            // the message names the first one found off.
            foreach (var type in Scenes.ColourEffects) Assert.True(((CC_Base)cam.GetComponent(type)).enabled, type.Name + " switched itself off");

            var bleach = cam.GetComponent<CC_BleachBypass>();
            var vision = cam.GetComponent<CC_DoubleVision>();
            var vignette = cam.GetComponent<CC_FastVignette>();
            var led = cam.GetComponent<CC_Led>();
            var photo = cam.GetComponent<CC_PhotoFilter>();
            var pixel = cam.GetComponent<CC_Pixelate>();
            var poster = cam.GetComponent<CC_Posterize>();
            var split = cam.GetComponent<CC_RGBSplit>();
            // New values are set on the components first. The frame that follows must copy them,
            // converted, into each effect's private material.
            bleach.amount = 0.4f;
            vision.displace = new Vector2(64f, 36f);
            vignette.sharpness = 20f; vignette.darkness = 10f;
            led.scale = 40f; led.brightness = 2f;
            photo.color = Color.red; photo.density = 0.5f;
            pixel.scale = 30f;
            poster.levels = 6;
            split.amount = 5f; split.angle = Mathf.PI / 2f;
            Commands.Frame();

            Near(0.4f, Of(bleach).GetFloat("_amount"));
            // The displacement is in pixels and is expected as a fraction of the screen. On the
            // 1280x720 screen, 64/1280 and 36/720 both give 0.05.
            Near(0.05f, Of(vision).GetVector("_displace").x);
            Near(0.05f, Of(vision).GetVector("_displace").y);
            // Sharpness 20 and darkness 10 are both expected as 0.2, so the two values are scaled
            // by different factors before reaching the shader.
            Near(0.2f, Of(vignette).GetFloat("_sharpness"));
            Near(0.2f, Of(vignette).GetFloat("_darkness"));
            Near(40f, Of(led).GetFloat("_scale"));
            Near(2f, Of(led).GetFloat("_brightness"));
            // The photo filter's colour reaches the shader unchanged, under the property name
            // _rgb.
            Assert.Equal(Color.red, Of(photo).GetColor("_rgb"));
            Near(0.5f, Of(photo).GetFloat("_density"));
            Near(30f, Of(pixel).GetFloat("_scale"));
            Near(6f, Of(poster).GetFloat("_levels"));
            // An amount of 5 arrives as 0.005. The angle of π/2 arrives as its cosine 0 and its
            // sine 1 instead of as an angle.
            Near(0.005f, Of(split).GetFloat("_rgbShiftAmount"));
            Near(0f, Of(split).GetFloat("_rgbShiftAngleCos"));
            Near(1f, Of(split).GetFloat("_rgbShiftAngleSin"));

            // Each frame, not once: a later change reaches the shader on the next frame.
            bleach.amount = 0.9f;
            Commands.Frame();
            Near(0.9f, Of(bleach).GetFloat("_amount"));
        }

        // ---- blur plane ----

        [Fact]
        public void UpAndDownChangeTheBlurWithinZeroToTen()
        {
            // The blur lives on the BlurPlane renderer's own material. Reading it through
            // .material gives the instance the script changes.
            var plane = Demo("BlurPlane").GetComponent<Renderer>();
            // Holding Up for 0.3 s raises the blur. Only a band is accepted for the result, and
            // the on-screen label must show that same value.
            World.Run("hold UpArrow", "wait 0.3", "release UpArrow");
            float up = plane.material.GetFloat("_blurSizeXY");
            Assert.True(up > 0.05f && up < 0.2f, "blur after holding Up: " + up);
            Assert.Contains("Current value: " + up, Commands.Screen());

            // Down is held longer than Up was, so the value would pass below zero. It must stop at
            // exactly 0, the lower end of the range.
            World.Run("hold DownArrow", "wait 0.5", "release DownArrow");
            Assert.Equal(0f, plane.material.GetFloat("_blurSizeXY"));
            NoExceptions();
        }

        // ---- texture combiner, read-back ----

        [Fact]
        public void ApplyPropertiesReplacesTheBodyTexturesWithCombinedOnes()
        {
            // Uses world "g3", so the main player and its body's combiner exist before the
            // combiner is driven by hand.
            World.EnterWorld("g3");
            // As CustomizationController does: a copy of the head material to combine into, the layers, the message.
            var combiner = GOD.mainPlayer.GetComponentInChildren<RenderTextureCombiner>();
            // new Material copies the head material, so the combined textures are written into the
            // copy and the renderer's own materials stay unchanged.
            var material = new Material(combiner.GetComponent<Renderer>().materials[0]);
            // Marker pixels of known colour are placed in the skin (red at 1,2) and the bump map
            // (blue at 5,5). After combining they show that the base layer's pixels survive.
            var skin = new Texture2D(4, 4);
            skin.SetPixel(1, 2, Color.red);
            material.mainTexture = skin;
            var bump = new Texture2D(8, 8);
            bump.SetPixel(5, 5, Color.blue);
            material.SetTexture("_BumpMap", bump);
            // A single layer whose four textures are all 2x2 and smaller than the base. The
            // combined result still has to keep the base's size.
            var layers = new List<RenderTextureCombiner.MulTexProperty>
            {
                new RenderTextureCombiner.MulTexProperty { tex = new Texture2D(2, 2), bump = new Texture2D(2, 2), texMask = new Texture2D(2, 2), texSpecular = new Texture2D(2, 2) },
            };
            // The setup runs inside a frame. The layers and the target material are set before
            // ApplyProperties is sent, because the message works on whatever those hold at that
            // moment.
            Commands.InFrame(() =>
            {
                combiner.SetPropertyArray(layers);
                combiner._materialRT = material;
                combiner.SendMessage("ApplyProperties");
            });

            // The main texture must now be a new Texture2D, not the original skin, with the skin's
            // width and the red marker still in place.
            var combined = material.mainTexture as Texture2D;
            Assert.NotNull(combined);
            Assert.NotSame(skin, combined);
            Assert.Equal(skin.width, combined.width);
            Assert.Equal(Color.red, combined.GetPixel(1, 2));
            var combinedBump = material.GetTexture("_BumpMap") as Texture2D;
            Assert.NotNull(combinedBump);
            Assert.NotSame(bump, combinedBump);
            Assert.Equal(Color.blue, combinedBump.GetPixel(5, 5));
            // Only exceptions whose stack trace passes through RenderChannel fail here; any others
            // from the combine are not checked.
            Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("RenderChannel"));
        }

        [Fact]
        public void RenderTexturePixelsAreReadBackAndTheActiveTargetRestored()
        {
            // Resets the engine without loading a scene, because only textures and render targets
            // are involved.
            EngineLoop.Reset();
            var source = new Texture2D(8, 4);
            source.SetPixel(3, 1, Color.green);
            // A temporary 8x4 target, filled from the source by Blit, so the green pixel at (3,1)
            // should come back on read-back.
            var rt = RenderTexture.GetTemporary(8, 4, 0);
            Graphics.Blit(source, rt);
            // A second target is made active before the read so the check can tell whether the
            // helper puts the earlier active target back.
            var other = RenderTexture.GetTemporary(2, 2, 0);
            RenderTexture.active = other;

            // Reads the target's pixels into a Texture2D with the target's size, 8 wide and 4
            // high.
            var read = MeshUtil.GetRenderTexturePixels(rt);

            Assert.Equal(8, read.width);
            Assert.Equal(4, read.height);
            Assert.Equal(Color.green, read.GetPixel(3, 1));
            // The active render target must be the one that was active before the call, not null
            // and not rt.
            Assert.Same(other, RenderTexture.active);
            // Clears the active target so nothing set here carries into later code.
            RenderTexture.active = null;
        }

        // ---- skinned mesh combiner ----

        [Fact]
        public void ChildMeshesBecomeOneSkinnedMeshOnAnAtlas()
        {
            var character = Demo("Character");
            // One further frame after Demo's, by which the Character's child meshes have been
            // merged and the Head child removed.
            Frames(1);
            Assert.Null(character.transform.Find("Head"));
            var smr = character.GetComponent<SkinnedMeshRenderer>();
            var mesh = smr.sharedMesh;
            var atlas = (Texture2D)smr.sharedMaterial.mainTexture;
            // Three parts of four vertices each give 12 vertices, with one bone and one bind pose
            // per part.
            Assert.Equal(12, mesh.vertexCount);
            Assert.Equal(3, smr.bones.Length);
            Assert.Equal(3, mesh.bindposes.Length);

            // Head, torso, legs: four vertices each, in the character's space (it stands at the origin), their UVs in their texture's rect.
            var verts = mesh.vertices;
            var uv = mesh.uv;
            // Each part's vertices must lie between its height and 0.5 above it: head from 1.6,
            // torso from 1, legs from 0.4.
            var heights = new[] { 1.6f, 1f, 0.4f };
            // The pixel sizes of the source textures. A part's UV span times the atlas size must
            // give its size back; for instance, a span of 0.25 on a 64-pixel atlas gives 16.
            var sizes = new[] { 8, 16, 4 };
            var colours = new[] { Color.red, Color.green, Color.white };
            var rects = new List<(float x0, float y0, float x1, float y1)>();
            for (int part = 0; part < 3; part++)
            {
                // Vertices are expected in consecutive blocks of four per part, in the order head,
                // torso, legs.
                var mine = Enumerable.Range(part * 4, 4).ToList();
                Assert.All(mine, i => Assert.InRange(verts[i].y, heights[part] - 1e-4f, heights[part] + 0.5f + 1e-4f));
                float xMin = mine.Min(i => uv[i].x), xMax = mine.Max(i => uv[i].x), yMin = mine.Min(i => uv[i].y), yMax = mine.Max(i => uv[i].y);
                Near(sizes[part], (xMax - xMin) * atlas.width, 1e-3f);
                Near(sizes[part], (yMax - yMin) * atlas.height, 1e-3f);
                // Samples the atlas at the centre of the part's UV rect, which must hold that
                // part's colour: red, green or white.
                Assert.Equal(colours[part], atlas.GetPixel((int)((xMin + xMax) / 2 * atlas.width), (int)((yMin + yMax) / 2 * atlas.height)));
                rects.Add((xMin, yMin, xMax, yMax));
            }
            // Two rects overlap when their open intervals overlap on both axes, so rects that only
            // share an edge pass.
            for (int a = 0; a < 3; a++)
                for (int b = a + 1; b < 3; b++)
                    Assert.False(rects[a].x0 < rects[b].x1 && rects[b].x0 < rects[a].x1 && rects[a].y0 < rects[b].y1 && rects[b].y0 < rects[a].y1, "atlas rects " + a + " and " + b + " overlap");

            // A rig moved off the origin and turned, its bones beside its parts: skinned at rest, each
            // combined vertex lies where its part had it.
            var rig = new GameObject("Rig");
            // The rig is placed at (5,0,3) and turned 90° about y, so its local space differs from
            // world space, and a combiner that ignored the rig's transform would put vertices in
            // the wrong place.
            rig.transform.position = new Vector3(5f, 0f, 3f);
            rig.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            var expected = new List<Vector3>();
            foreach (float y in new[] { 1.6f, 1f })
            {
                var bone = new GameObject("Bone").transform;
                bone.SetParent(rig.transform, false);
                // Each bone sits at the part's height, but the part is 0.2 further along x, so
                // bone and mesh positions differ.
                bone.localPosition = new Vector3(0f, y, 0f);
                var part = new GameObject("Part");
                part.transform.SetParent(rig.transform, false);
                part.transform.localPosition = new Vector3(0.2f, y, 0f);
                // A three-vertex triangle with zeroed UVs and bone weights, skinned to its own
                // single bone.
                var partMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, uv = new Vector2[3], boneWeights = new BoneWeight[3] };
                var skin = part.AddComponent<SkinnedMeshRenderer>();
                skin.sharedMesh = partMesh;
                skin.bones = new[] { bone };
                skin.sharedMaterial = new Material(Shader.Find("Standard"));
                // Records the world position of every vertex, part by part in creation order.
                // Combined vertex i is compared with entry i.
                expected.AddRange(partMesh.vertices.Select(part.transform.TransformPoint));
            }
            // The combiner is added after both parts exist, and two frames then let it build the
            // rig's SkinnedMeshRenderer.
            rig.AddComponent<SkinnedMeshCombiner>();
            Frames(2);
            var combined = rig.GetComponent<SkinnedMeshRenderer>();
            var rest = combined.sharedMesh.vertices;
            for (int i = 0; i < rest.Length; i++)
            {
                int b = combined.sharedMesh.boneWeights[i].boneIndex0;
                // Skinning at rest: the bone's world matrix times its bind pose, applied to the
                // rest vertex, must give the part's original world position.
                Near(expected[i], (combined.bones[b].localToWorldMatrix * combined.sharedMesh.bindposes[b]).MultiplyPoint3x4(rest[i]));
            }
            NoExceptions();
        }

        // ---- Clip2Tri ----

        static List<PolygonPoint> Box(double x0, double y0, double x1, double y1) =>
            new List<PolygonPoint> { new PolygonPoint(x0, y0), new PolygonPoint(x1, y0), new PolygonPoint(x1, y1), new PolygonPoint(x0, y1) };

        /// <summary>
        /// Takes the flat list as consecutive triples and sums half the absolute cross product of
        /// each. For example, (0,0),(2,0),(0,2) gives |2·2−0·0|/2 = 2.
        /// </summary>
        static double Area(List<PolygonPoint> triangles)
        {
            Assert.Equal(0, triangles.Count % 3);
            double sum = 0;
            for (int i = 0; i < triangles.Count; i += 3)
            {
                PolygonPoint a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                sum += Math.Abs((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2;
            }
            return sum;
        }

        /// <summary>The union's triangles, holes left out (the README's example).</summary>
        static List<PolygonPoint> UnionTriangles(List<List<PolygonPoint>> polygons, bool ignoreHoles = true)
        {
            var clip = new Clip2Tri();
            PolyTree tree;
            // Merging must report success before the resulting tree is triangulated.
            Assert.True(clip.mergePolysToPolyTree(polygons, out tree));
            List<PolygonPoint> triangles;
            // An empty list of bounding points is passed, so only the merged polygons are
            // triangulated.
            clip.triangulateComplex(out triangles, new List<IntPoint>(), tree, false, ignoreHoles);
            return triangles;
        }

        [Fact]
        public void TwoOverlappingSquaresGiveTrianglesCoveringTheirUnion()
        {
            // Two 2x2 squares sharing a 1x1 overlap have a union area of 4 + 4 − 1 = 7.
            var triangles = UnionTriangles(new List<List<PolygonPoint>> { Box(0, 0, 2, 2), Box(1, 1, 3, 3) });
            Assert.Equal(7, Area(triangles), 4);
            // No vertex may lie strictly inside either notch the union leaves out: the lower right
            // notch (x 1–3, y 0–1) or the upper left notch (x 0–1, y above 2).
            Assert.All(triangles, p => Assert.False(p.X > 1 && p.X < 3 && p.Y > 0 && p.Y < 1 || p.X > 0 && p.X < 1 && p.Y > 2, "point outside the union"));
        }

        [Fact]
        public void HolesAreLeftOutUnlessAskedForAndTheOutlineFillsAroundTheShapes()
        {
            // Four bars make a 3x3 frame around a 1x1 hole.
            var frame = new List<List<PolygonPoint>> { Box(0, 0, 3, 1), Box(0, 2, 3, 3), Box(0, 0, 1, 3), Box(2, 0, 3, 3) };
            // Contours cut out of another are nudged in by 1/1000 a side (edgeShrink), so the areas are near, not exact.
            Assert.InRange(Area(UnionTriangles(frame)), 8f, 8.01f);
            // With holes kept, the 1x1 hole is filled too, bringing the area toward 3x3 = 9,
            // slightly under it because of the shrink.
            Assert.InRange(Area(UnionTriangles(frame, false)), 8.98f, 9f);

            // triangulate: the bounding outline around the shapes, every level filled.
            List<PolygonPoint> all;
            // The 5x5 outline from −1 to 4 is filled at every level, so its whole area of 25 comes
            // back.
            new Clip2Tri().triangulate(frame, out all, Box(-1, -1, 4, 4));
            Assert.Equal(25, Area(all), 2);
        }

        [Fact]
        public void NoInputTriangulatesTheOutlineAloneAndNothingGivesNothing()
        {
            // With no shapes, triangulate fills only the 4x4 outline, giving an area of 16.
            var clip = new Clip2Tri();
            List<PolygonPoint> triangles;
            clip.triangulate(new List<List<PolygonPoint>>(), out triangles, Box(0, 0, 4, 4));
            Assert.Equal(16, Area(triangles), 4);

            PolyTree empty;
            clip.mergePolysToPolyTree(new List<List<PolygonPoint>>(), out empty);
            // An empty tree makes triangulateComplex return false, and the out list it hands back
            // is empty instead of keeping the earlier triangles.
            Assert.False(clip.triangulateComplex(out triangles, new List<IntPoint>(), empty, false, false));
            Assert.Empty(triangles);
        }

        // ---- tiled texture ----

        [Fact]
        public void TheTileOffsetStepsThroughTheSheetAtItsFrameRate()
        {
            // A texture scale of 0.5 on both axes shows one quarter of the sheet, so the offset
            // picks one of four tiles.
            var material = Demo("TiledWater").GetComponent<Renderer>().sharedMaterial;
            Assert.Equal(new Vector2(0.5f, 0.5f), material.GetTextureScale("_MainTex"));
            // The list starts with the offset left by Demo's frame and then gains an entry only
            // when the offset changes, so frames that hold a tile add nothing.
            var seen = new List<Vector2> { material.GetTextureOffset("_MainTex") };
            for (int i = 0; i < 14; i++)
            {
                Commands.Frame();
                var o = material.GetTextureOffset("_MainTex");
                if (o != seen[seen.Count - 1]) seen.Add(o);
            }
            // Over 14 frames the tile moves four times. It comes back to (0.5,0) after passing
            // through all four tiles in this order.
            Assert.Equal(new[] { new Vector2(0.5f, 0f), new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0f), new Vector2(0.5f, 0f) }, seen);
        }

        // ---- fade ----

        [Fact]
        public void TheModelFadesInAndStopsAtFullAlpha()
        {
            var ghost = Demo("Ghost");
            // Reading .materials gives the renderers' own material instances, the ones whose alpha
            // the fade changes.
            var own = ghost.GetComponent<MeshRenderer>().materials[0];
            var skinned = ghost.GetComponentInChildren<SkinnedMeshRenderer>().materials[0];
            Frames(10);
            Assert.InRange(own.color.a, 0.08f, 0.12f);
            // The mesh's material and the skinned child's material fade together, so their alphas
            // must match exactly.
            Assert.Equal(own.color.a, skinned.color.a);

            // Both alphas are set just under 1 so the next frames reach the top. The fade may
            // overshoot to at most 1.01 and must then hold there.
            own.color = new Color(1f, 1f, 1f, 0.95f);
            skinned.color = new Color(1f, 1f, 1f, 0.95f);
            Frames(10);
            float top = own.color.a;
            Assert.InRange(top, 1f, 1.01f);
            Frames(10);
            Assert.Equal(top, own.color.a);
            Assert.InRange(skinned.color.a, 1f, 1.01f);
        }

        // ---- rotators ----

        [Fact]
        public void TheWindmillTurnsOnceAPeriodAndADragTurnsTheTurntable()
        {
            var windmill = Demo("Windmill");
            float start = windmill.transform.eulerAngles.y;
            Frames(15);   // half a second of a 4 s turn
            // A full turn every 4 s gives 360 × 0.5 / 4 = 45° in half a second, checked to within
            // 1°.
            Near(start + 45f, windmill.transform.eulerAngles.y, 1f);

            var table = GameObject.Find("Turntable");
            // The turntable only turns while the button is held. The first move of 2 gives 30°,
            // and the move after release adds nothing.
            World.Run("hover Turntable", "hold Mouse0", "mouse 2 0", "release Mouse0", "mouse 2 0");   // dragged, then let go
            Near(30f, table.transform.localEulerAngles.y, 1e-2f);
            // 370 lies outside −360..360 and comes back as 370 − 360 = 10.
            Assert.Equal(10f, table.GetComponent<RotateObject>().ClampAngle(370f, -360f, 360f));
        }

        // ---- the other cameras ----

        [Fact]
        public void TheDemoCameraFliesOneCameraFollowsTheWindmillAndOneLooksRoundWhileMoving()
        {
            var cam = Demo("DemoCamera").transform;
            var watcher = GameObject.Find("Watcher").transform;
            var start = cam.position;
            // Holding W moves the fly camera forward along +z. The same mouse move of 2 also turns
            // the Watcher 20° because a move key is down.
            World.Run("hold W", "mouse 2 0", "release W");
            Assert.True(cam.position.z > start.z + 0.1f, "the fly camera stayed");
            Near(20f, watcher.localEulerAngles.y, 1e-2f);                   // turned while a move key is held
            // The same mouse move with no key held leaves the Watcher's yaw at 20°.
            World.Run("mouse 2 0");
            Near(20f, watcher.localEulerAngles.y, 1e-2f);                   // not while standing
            var eye = watcher.Find("WatcherEye");                           // its child camera tilts, reading the Watcher's Player
            // A vertical move of 2 while W is held pitches the child eye to 30° and leaves the
            // Watcher's yaw unchanged.
            World.Run("hold W", "mouse 0 2", "release W");
            Near(30f, eye.localEulerAngles.x, 1e-2f);
            Near(20f, watcher.localEulerAngles.y, 1e-2f);
            NoExceptions();

            // After 60 more frames the follow camera must stay 10 units from the windmill on the
            // ground plane, whatever its height.
            Frames(60);
            var follow = GameObject.Find("FollowCamera").transform;
            var mill = GameObject.Find("Windmill").transform;
            Vector3 flat = follow.position - mill.position; flat.y = 0f;
            Near(10f, flat.magnitude, 1e-2f);                                 // its distance behind the turning target
        }

        // ---- billboard ----

        [Fact]
        public void TheSignFacesTheMainCamera()
        {
            var sign = Demo("Signpost");
            var cam = GameObject.FindWithTag("MainCamera").transform;
            // The camera is turned off its default so the check cannot pass with the sign still in
            // its original pose.
            cam.rotation = Quaternion.Euler(20f, 45f, 0f);
            Commands.Frame();
            // Facing the camera means the sign's forward is the camera's back direction, and the
            // two share the same up.
            Near(cam.rotation * Vector3.back, sign.transform.forward);
            Near(cam.rotation * Vector3.up, sign.transform.rotation * Vector3.up);
        }

        // ---- statue ----

        [Fact]
        public void TheStatueBobsUntilTheChestIsGoneThenFalls()
        {
            var statue = Demo("GottStatue");
            float y = statue.transform.localPosition.y;
            // Thirty frames raise the statue by 0.02. Its collider stays off while it bobs.
            Frames(30);
            Near(y + 0.02f, statue.transform.localPosition.y, 2e-3f);
            Assert.False(statue.GetComponent<CapsuleCollider>().enabled);

            var chest = GameObject.Find("GottChest");
            // The chest is destroyed inside a frame, and the frame after it lets the statue and
            // ring react to its absence.
            Commands.InFrame(() => Object.Destroy(chest));
            Commands.Frame();
            var ring = GameObject.Find("GottRing");
            // Once the chest is gone, both the statue and the ring get their colliders enabled and
            // their gravity turned on, so they can fall.
            Assert.True(statue.GetComponent<CapsuleCollider>().enabled);
            Assert.True(statue.GetComponent<Rigidbody>().useGravity);
            Assert.True(ring.GetComponent<MeshCollider>().enabled);
            Assert.True(ring.GetComponent<Rigidbody>().useGravity);
        }

        // ---- grass ----

        [Fact]
        public void TheTownGrassFollowsTheGrassOption()
        {
            // The login screen shows the town, whose Grass object has exactly three patch
            // renderers.
            World.LoginScreen();
            var patches = GameObject.Find("Grass").GetComponentsInChildren<MeshRenderer>();
            Assert.Equal(3, patches.Length);
            try
            {
                // Each toggle flips the grass option, and the frame after it brings the renderers
                // in line: first all off, then all back on.
                Commands.InFrame(() => GOD.guiHolder.GrassToggle());
                Commands.Frame();
                Assert.All(patches, r => Assert.False(r.enabled));
                Commands.InFrame(() => GOD.guiHolder.GrassToggle());
                Commands.Frame();
                Assert.All(patches, r => Assert.True(r.enabled));
            }
            finally { optionGUI.grassOn = true; }
        }

        // ---- expression picker ----

        [Fact]
        public void TheButtonsCycleTheFrogsMaterialBothWays()
        {
            var frog = Demo("Frog").GetComponent<Renderer>();
            var mats = GameObject.Find("ExpressionPicker").GetComponent<MaterialChange>().mats;
            // The frog starts with the first material in the picker's list.
            Assert.Same(mats[0], frog.sharedMaterial);

            // >> moves from the first material to the second, and the label shows it as
            // Expression2.
            World.Run("gui >>");
            Assert.Same(mats[1], frog.sharedMaterial);
            Commands.Frame();
            Assert.Contains("gui Label: Expression2", Commands.Screen());

            // From the second material, two presses of << go to the first and then wrap to the
            // last. A >> from the last wraps to the first.
            World.Run("gui <<", "gui <<");
            Assert.Same(mats[2], frog.sharedMaterial);
            World.Run("gui >>");
            Assert.Same(mats[0], frog.sharedMaterial);
        }

        // ---- tuning panel ----

        [Fact]
        public void ThePanelEditsNumberFieldsAndLeavesOthers()
        {
            var demo = Demo("RPGDemo");
            var motor = demo.GetComponent<RPGMotor>();
            var camera = demo.GetComponent<RPGCamera>();

            // Each typed value goes to the field of that name, whichever component holds it: 3.5
            // to a float, 2 to an int, 1 to a bool read as true, and 8 to the camera's Distance.
            World.Run("type WalkSpeed 3.5", "type MaxJumps 2", "type CanSprint 1", "type Distance 8");

            Near(3.5f, motor.WalkSpeed);
            Assert.Equal(2, motor.MaxJumps);
            Assert.True(motor.CanSprint);
            Near(8f, camera.Distance);
            NoExceptions();
        }

        // ---- raycast ----

        [Fact]
        public void TheMarkerSitsWhereTheForwardRayHits()
        {
            var caster = Demo("RayCaster").GetComponent<RaycastTest>();
            var sphere = GameObject.Find("TestSphere").transform;
            var target = GameObject.Find("RayTarget");
            // One frame lets the caster fire its forward ray and move the sphere to the hit point.
            Commands.Frame();
            // The hit lands 0.5 short of the target's centre along z, and the caster keeps the
            // collider it hit.
            Near(new Vector3(20f, 1f, 9.5f), sphere.position);
            Assert.Same(target.GetComponent<Collider>(), caster.targetCollider);

            target.transform.position = new Vector3(20f, 1f, 6f);
            Commands.Frame();
            // Moving the target to z 6 moves the hit to 5.5, again 0.5 short of its centre.
            Near(new Vector3(20f, 1f, 5.5f), sphere.position);

            // A miss keeps the last hit.
            caster.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Commands.Frame();
            // Turned 180°, the ray finds nothing, and hitPoint keeps the last hit.
            Near(new Vector3(20f, 1f, 5.5f), caster.hitPoint);
        }

        // ---- UI helpers, the effect removing itself ----

        [Fact]
        public void TheClickEffectAppearsBehindTheKnightAndRemovesItself()
        {
            var knight = Demo("Knight").transform;
            // The knight is turned 90° so the effect's placement depends on the knight's facing.
            knight.rotation = Quaternion.Euler(0f, 90f, 0f);
            World.Run("click EffectButton", "wait 0.5");

            var effect = GameObject.Find("HitEffect(Clone)");
            Assert.NotNull(effect);
            // The effect is expected at x = 5 − 10 − 1.5 = −6.5 and height 1.2.
            Near(new Vector3(5f - 10f - 1.5f, 1.2f, 0f), effect.transform.position);
            World.Run("wait 1.1");
            // Unity's == treats a destroyed object as null. By 1.6 s after the click the clone
            // must be gone.
            Assert.True(effect == null, "the effect outlived its particle system");
            NoExceptions();
        }

        [Fact]
        public void LabelOutlineRootHeightTypingFlagAndDemoLabels()
        {
            var label = Demo("OutlinedLabel").GetComponent<UILabel>();
            label.color = Color.yellow;
            Commands.Frame();
            // The outline is on while the label is yellow and off again once it turns white; each
            // colour is read in the next frame.
            Assert.Equal(UILabel.Effect.Outline, label.effectStyle);
            label.color = Color.white;
            Commands.Frame();
            Assert.Equal(UILabel.Effect.None, label.effectStyle);

            var root = GameObject.Find("DemoUI");
            root.GetComponent<UIRootAdjustment>().targetHeight = 600;
            Commands.Frame();
            // On the landscape 1280x720 screen, targetHeight is copied to UIRoot.manualHeight.
            Assert.Equal(600, root.GetComponent<UIRoot>().manualHeight);   // the 1280x720 screen is landscape

            var input = GameObject.Find("DemoInput").GetComponent<UIInputExtended>();
            try
            {
                // Selecting the input sets the static typing flag and deselecting clears it. The
                // flag is reset in finally so later tests do not start in typing mode.
                input.isSelected = true;
                Assert.True(centralGUI.isTyping);
                input.isSelected = false;
                Assert.False(centralGUI.isTyping);
            }
            finally { centralGUI.isTyping = false; }

            // The demo labels' text must appear on the screen output.
            Assert.Contains("Bear revenge!!", Commands.Screen());
        }

        /// <summary>What an OnGUI that shows a GUIPiece does (GUIPiece has no caller in src).</summary>
        class PieceHost : MonoBehaviour
        {
            /// <summary>
            /// The piece must be assigned before the first OnGUI, since makeElement is called on it
            /// every GUI pass.
            /// </summary>
            public GUIPiece piece;
            void OnGUI() { piece.makeElement(); }
        }

        [Fact]
        public void AGuiPieceButtonRunsItsDelegateWhenClicked()
        {
            Demo();
            int clicks = 0;
            var piece = new GUIPiece();
            // Makes a button whose delegate counts clicks. Clicking it must run the delegate once
            // and leave the static activeButton at 4, the value passed here.
            piece.setGUIPiece(guiType.isButton, new EventDelegate(() => clicks++), 1, true, 4);
            piece.text = "Buy";
            new GameObject("Shop").AddComponent<PieceHost>().piece = piece;

            // Clicks the GUI button whose text is Buy, which must be the piece drawn by the Shop
            // host.
            World.Run("gui Buy");

            Assert.Equal(1, clicks);
            Assert.Equal(4, GUIPiece.activeButton);
        }

        // ---- clean-up helpers ----

        [Fact]
        public void TheExplosionGoesWhenItsAnimationEndsAndTheJukeboxStaysOne()
        {
            Demo();
            var jukebox = GameObject.FindWithTag("jukebox");
            // The explosion exists at start and must be gone within 20 frames. By then the jukebox
            // must no longer carry a dontDelete component.
            Assert.NotNull(GameObject.Find("Explosion"));
            Frames(20);
            Assert.Null(GameObject.Find("Explosion"));
            Assert.Null(jukebox.GetComponent<dontDelete>());

            // Reloading the level inside a frame would load a second jukebox. Afterward exactly
            // one remains, and it is the original object.
            Commands.InFrame(() => Application.LoadLevel(Scenes.GraphicsLevel));
            Frames(2);
            var boxes = GameObject.FindGameObjectsWithTag("jukebox");
            Assert.Single(boxes);
            Assert.Same(jukebox, boxes[0]);
        }

        // ---- NPC animation ----

        [Fact]
        public void NpcSettingsReachTheAnimatorAndTheTileKeepsItsRow()
        {
            var villager = Demo("Villager");
            var animator = villager.GetComponentInChildren<Animator>();
            // The villager starts talking. Setting Talking to false on the animator is undone by
            // the next frame.
            Assert.True(animator.GetBool("Talking"));
            villager.GetComponent<AnimationSetter>().idleAnimHolder = 2.7f;
            villager.GetComponent<AnimationSetter>().sitAnimHolder = 1f;
            villager.GetComponent<FightAnimationSetter>().fightAnimHolder = 1.7f;
            animator.SetBool("Talking", false);
            Commands.Frame();
            // The holders reach the animator without their fractions: 2.7 becomes 2, 1.7 becomes
            // 1, and 1 stays 1.
            Assert.Equal(2f, animator.GetFloat("Idle"));
            Assert.Equal(1f, animator.GetFloat("Sit"));
            Assert.Equal(1f, animator.GetFloat("Fight"));
            Assert.True(animator.GetBool("Talking"));

            var tile = GameObject.Find("GridTile").transform;
            // The tile starts at z 21, and after being moved to z 0 it is back at 21 by the next
            // frame.
            Assert.Equal(21f, tile.position.z);
            tile.position = new Vector3(10f, 0f, 0f);
            Commands.Frame();
            Assert.Equal(21f, tile.position.z);
        }
    }
}
