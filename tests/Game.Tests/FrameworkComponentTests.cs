/*
 * Runs each scenario below in its own isolated run: the Fact hands its type and a scenario's name
 * to Isolated.Run. Each scenario starts the player and lets 8 seconds of play pass before touching
 * the title's container. It then adds and configures components, lets time pass or feeds screen
 * input through Play.Do, and asserts on positions, alpha, sorting, tap order or mask pixels. Most
 * scenarios wait briefly after configuring a component before setting collider sizes or reading
 * its inner parts, because those parts appear only after that wait. The helpers build anchored
 * sprites, textures placed by screen point, Resources holding a masked texture, and a reader for
 * one pixel of an encoded texture.
 */
using System.Collections.Generic;
using Controller.Pavilion08;
using UnityEngine;
using Xunit;
using ZennoVik.Behaviour;
using ZennoVik.Component;
using Sprite = ZennoVik.Component.Sprite;
using Texture = ZennoVik.Component.Texture;

namespace Game.Tests
{
    // The framework's components, the Pavilion08 action system and the behaviours the game does not use, as a
    // caller uses them: added to the title's container through the Root the game set up, driven by the player's input.
    public class FrameworkComponentTests
    {
        /// <summary>
        /// nameof ties each Fact to its scenario method at compile time, so renaming a scenario
        /// cannot leave a Fact pointing at a missing name.
        /// </summary>
        [Fact] public void PairActionsRunInSequenceSideBySideRepeatAndAbort() => Isolated.Run(GetType(), nameof(PairActions));

        [Fact] public void AnimePlaysPausesFinishesAndTintsItsParts() => Isolated.Run(GetType(), nameof(AnimePlays));
        [Fact] public void ParticleLabelTopPanelLayersAndSortingReachTheirParts() => Isolated.Run(GetType(), nameof(ParticleLabelPanel));

        [Fact] public void AnchorSidesPlaceContentAtTheScreenEdges() => Isolated.Run(GetType(), nameof(AnchorSides));
        [Fact] public void CollidersTakeTapsByShapeAndTriggersLetThemThrough() => Isolated.Run(GetType(), nameof(Colliders));

        [Fact] public void ClippingContentScrollsTheTextureInsideItsMask() => Isolated.Run(GetType(), nameof(Clipping));
        [Fact] public void ScratchableContentMasksWhatTheFingerRubs() => Isolated.Run(GetType(), nameof(Scratch));

        /// <summary>
        /// Adds everything to the same container FrameworkTests uses, so paths such as
        /// Root/Camera/ContainerS01_Title below hold for both.
        /// </summary>
        static Container Title()
        {
            return FrameworkTests.Title();
        }

        // A screen point in pixels, as the player's commands take it.
        static string At(string command, float x, float y)
        {
            // Invariant culture keeps a dot as the decimal mark, so 0.5 stays "0.5" under any
            // machine culture. For example, At("tap", 100, 1436) gives "tap 100 1436".
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}", command, x, y);
        }

        static void PairActions()
        {
            Play.Start();
            Play.Do("wait 8");
            Pav08Sprite sprite = Title().Instantiate<Pav08Sprite>();
            sprite.Setup("btn_a", FrameworkTests.Atlas, 0f, 0f, 10);
            Pav08Texture texture = Title().Instantiate<Pav08Texture>();
            texture.Setup("Title/bg_ttl_top", 0f, 0f, 1);
            Pav08Panel panel = Title().Instantiate<Pav08Panel>();
            panel.Setup(0f, 0f, 5);
            // The 0.2 s lets all three components perform before any action is run on them.
            Play.Do("wait 0.2");

            List<string> calls = new List<string>();
            CASpawn together = new CASpawn();
            together.Add(new CAScale(2f, 2f, 0.3f));
            together.Add(new CAAlpha(0.5f, 0.3f));
            together.Add(new CARotate(90f, 0.3f));
            // Timing of the chain: the place is instant, the move takes 0 to 0.3 s, and the scale,
            // fade and rotate of the spawn run together from 0.3 to 0.6 s. The delay then lasts
            // until 0.9 s, followed by the sound and then the invoke.
            CASequence steps = new CASequence(new CAPlace(100f, 50f), new CAMoveTo(300f, 50f, 0.3f), together);
            steps.Add(new CADelayTime(0.3f));
            steps.Add(new CASound(CASound.TypeEnum.SE, "SE_00_button", true));
            steps.Add(new CAInvoke(go => calls.Add(go.name), 0f));
            sprite.ExecAction(steps);
            Play.Do("wait 0.15");
            // Halfway through a 0.3 s move from 100 to 300, a linear move gives 200. The wide
            // range absorbs frame timing.
            Assert.InRange(sprite.PosX, 150f, 250f);
            Assert.Equal(50f, sprite.PosY);
            Play.Do("wait 0.55");
            // By 0.7 s both the move and the spawn have ended, so each one's final value holds.
            Assert.Equal(300f, sprite.PosX, 1);
            Assert.Equal(new Vector3(2f, 2f, 1f), sprite.transform.localScale);
            Assert.Equal(0.5f, sprite.alpha, 3);
            Assert.Equal(90f, sprite.transform.localRotation.eulerAngles.z, 1);
            Play.Do("wait 0.7");
            // The SE is still playing at 1.4 s and calls is still empty, yet it holds the name by
            // 2.4 s. So with its last argument true, the sound holds the sequence until the SE
            // ends.
            Assert.True(ZennoVik.ResourceLoader.instance.isPlayingSE());
            Assert.Empty(calls);
            Play.Do("wait 1");
            Assert.Equal(new[] { "btn_a" }, calls);
            // A child of a spawn that ends before its sibling is not stepped again.
            int beats = 0;
            CASpawn uneven = new CASpawn();
            uneven.Add(new CARepeat(new CAInvoke(() => beats++, 0f), 2));
            uneven.Add(new CADelayTime(0.3f));
            sprite.ExecAction(uneven);
            Play.Do("wait 0.5");
            // 2 is the repeat's own count. Any further step of the ended repeat, while the 0.3 s
            // delay keeps the spawn running, would raise it.
            Assert.Equal(2, beats);

            // A count of 0 repeats without end. One cycle lasts 0.4 s, so 2.1 s is five cycles
            // plus 0.1 s into a fade-out, about half alpha. A range inside 0.1 to 0.9 shows the
            // fade is still running.
            texture.ExecAction(new CARepeat(new CASequence(new CAFadeOut(0.2f), new CAFadeIn(0.2f)), 0));
            Play.Do("wait 2.1");
            Assert.InRange(texture.alpha, 0.1f, 0.9f);
            texture.AbortAllActions();
            float stopped = texture.alpha;
            Play.Do("wait 0.3");
            // Aborting freezes alpha where it stood rather than resetting it.
            Assert.Equal(stopped, texture.alpha);

            sprite.ExecAction(new CARepeat(new CASequence(new CAPlace(0f, 0f), new CAMoveTo(100f, 0f, 0.1f)), 0));
            Play.Do("wait 0.25");
            sprite.AbortAllActions();
            float x = sprite.PosX;
            Play.Do("wait 0.3");
            // At 0.25 s the sprite is mid-move in its third pass, and after the abort it stays
            // put.
            Assert.Equal(x, sprite.PosX);

            int moves = 0;
            CASequence pass = new CASequence(new CAPlace(0f, 0f), new CAMoveTo(100f, 0f, 0.1f), new CAInvoke(() => moves++, 0f));
            // Each pass ends its 0.1 s move with an instant invoke, at about 0.1, 0.2 and 0.3 s.
            // The destroy comes 0.1 s after the third pass, so at 0.3 s one or two passes have
            // counted and the panel still exists.
            panel.ExecAction(new CASequence(new CARepeat(pass, 3), new CADestroy(0.1f)));
            Play.Do("wait 0.3");
            Assert.InRange(moves, 1, 2);
            Assert.NotNull(Play.Find("Root/Camera/ContainerS01_Title/Pav08Panel"));
            Play.Do("wait 0.6");
            Assert.Equal(3, moves);
            // By 0.9 s all three passes have run and the destroy has removed the panel from its
            // container path.
            Assert.Null(Play.Find("Root/Camera/ContainerS01_Title/Pav08Panel"));
        }

        static void AnimePlays()
        {
            Play.Start();
            Play.Do("wait 8");
            Anime anime = Title().Instantiate<Anime>();
            anime.prefabName = "pigeon_time";
            anime.animeName = "pigeon_time";
            anime.playCount = 2;
            anime.sortingLayerType = SortingLayerType.Nearer;
            anime.sortingOrder = 4;
            List<string> events = new List<string>();
            anime.didAnimationBeforeStartDelegate += () => events.Add("start");
            anime.didAnimationAfterFinishDelegate += () => events.Add("finish");
            Play.Do("wait 0.1");
            // Within 0.1 s the anime performs, fires its before-start delegate once, and applies
            // the sorting layer and order to its own Renderer.
            Assert.Equal(new[] { "start" }, events);
            Assert.True(anime.partsRoot.gameObject.activeSelf);
            Assert.Equal("Nearer", anime.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(4, anime.GetComponent<Renderer>().sortingOrder);

            Play.Do("wait 0.5");
            anime.Pause();
            int frame = anime.partsRoot.FrameNoNow;
            // 0.6 s after creation the frame is 10 to 20, and a paused anime keeps it for the next
            // second.
            Assert.InRange(frame, 10, 20);
            Play.Do("wait 1");
            Assert.Equal(frame, anime.partsRoot.FrameNoNow);
            anime.Resume();
            Play.Do("wait 1");
            // Playing time is 0.6 s before the pause plus 1 s after resume: two plays are not done
            // at 1.6 s but are done by 2.2 s. "start" fires once for both plays, not once per
            // loop.
            Assert.False(anime.IsFinished());
            Play.Do("wait 0.6");
            Assert.True(anime.IsFinished());
            Assert.Equal(new[] { "start", "finish" }, events);
            Assert.NotNull(anime.partsRoot);

            // The animation's parts, as its prefab holds them: a body, and a wing keyed by the user number 3.
            Script_SpriteStudio_Triangle4 body = new GameObject("body").AddComponent<Script_SpriteStudio_Triangle4>();
            // Parts are parented under partsRoot so the anime's colour calls reach them like parts
            // loaded from the prefab.
            body.transform.parent = anime.partsRoot.transform;
            body.SpriteStudioData = new Library_SpriteStudio.AnimationData();
            Script_SpriteStudio_Triangle2 wing = new GameObject("wing").AddComponent<Script_SpriteStudio_Triangle2>();
            wing.transform.parent = anime.partsRoot.transform;
            wing.SpriteStudioData = new Library_SpriteStudio.AnimationData();
            wing.SpriteStudioData.ArrayDataBodyUser = new[] { new Library_SpriteStudio.KeyFrame.ValueUser.Data { IsNumber = true, NumberInt = 3 } };
            anime.SetColor(new Color(1f, 0f, 0f));
            // The second call comes after the first, so on the wing, whose user number is 3, black
            // with Add replaces the red.
            anime.SetColor(Anime.UserData.Number(3), Color.black, Anime.ColorBlendMode.Add);
            anime.SetAlpha("body", 0.5f);
            Library_SpriteStudio.KeyFrame.ValueColor bodyKey = body.SpriteStudioData.DataPlain.AnimationDataColorBlend[29];
            Library_SpriteStudio.KeyFrame.ValueColor wingKey = wing.SpriteStudioData.DataPlain.AnimationDataColorBlend[0];
            // The body gets 30 colour-blend keys, and the last, index 29, carries red with MUL and
            // the 0.5 pixel alpha set by name. The wing keeps alpha 1, since SetAlpha("body") does
            // not reach it.
            Assert.Equal(30, body.SpriteStudioData.DataPlain.AnimationDataColorBlend.Length);
            Assert.Equal(new Color(1f, 0f, 0f), bodyKey.VertexColor[4]);
            Assert.Equal(Library_SpriteStudio.KindColorOperation.MUL, bodyKey.Operation);
            Assert.Equal(0.5f, bodyKey.RatePixelAlpha[0]);
            Assert.Equal(Color.black, wingKey.VertexColor[0]);
            Assert.Equal(Library_SpriteStudio.KindColorOperation.ADD, wingKey.Operation);
            Assert.Equal(1f, wingKey.RatePixelAlpha[0]);
            // Data holding more animations, each after the one before, than the parts' keys were made for.
            anime.partsRoot.AnimationGetIndexNo("pigeon_walk");
            anime.SetColor(new Color(0f, 0f, 1f));
            anime.partsRoot.AnimationGetIndexNo("pigeon_fly");
            anime.SetAlpha(0.5f);
            // The keys grow to 90, 30 per looked-up animation. The blue set after the second
            // lookup shows at index 59, and the alpha set after the third shows at 89.
            Assert.Equal(90, body.SpriteStudioData.DataPlain.AnimationDataColorBlend.Length);
            Assert.Equal(new Color(0f, 0f, 1f), body.SpriteStudioData.DataPlain.AnimationDataColorBlend[59].VertexColor[0]);
            Assert.Equal(0.5f, body.SpriteStudioData.DataPlain.AnimationDataColorBlend[89].RatePixelAlpha[0]);

            anime.playCount = 0;
            anime.Play();
            Play.Do("wait 2.5");
            Assert.False(anime.IsFinished());
            // With playCount 0, Play loops past the 2 s two plays took before, and fires "start"
            // once more but no "finish".
            Assert.Equal(new[] { "start", "finish", "start" }, events);
            anime.Play(1);
            Play.Do("wait 1.2");
            // Play(1) overrides the endless count and finishes within 1.2 s.
            Assert.True(anime.IsFinished());
        }

        static void ParticleLabelPanel()
        {
            Play.Start();
            Play.Do("wait 8");
            Particle particle = Title().Instantiate<Particle>();
            particle.particleName = "kira";
            particle.layerType = LayerType.Background;
            particle.sortingLayerType = SortingLayerType.Nearest;
            particle.sortingOrder = 2;
            Play.Do("wait 0.1");
            Assert.Equal(LayerMask.NameToLayer("Background"), particle.gameObject.layer);
            // The particle is instantiated as a clone under the component's transform. The layer
            // goes on the component, and the sorting goes on the clone's Renderer.
            Assert.Equal("kira(Clone)", particle.particle.name);
            Assert.Same(particle.transform, particle.particle.transform.parent);
            Assert.Equal("Nearest", particle.particle.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(2, particle.particle.GetComponent<Renderer>().sortingOrder);
            particle.particleName = "smoke";
            Play.Do("wait 0.1");
            // Changing particleName replaces the clone: after 0.1 s only the smoke system is left,
            // and it keeps the sorting layer.
            Assert.Equal(new[] { "smoke(Clone)" }, System.Array.ConvertAll(particle.GetComponentsInChildren<ParticleSystem>(), p => p.name));
            Assert.Equal("Nearest", particle.particle.GetComponent<Renderer>().sortingLayerName);

            Label label = Title().Instantiate<Label>();
            label.text = "Hello";
            label.fontSize = 60;
            label.depth = 5;
            label.alpha = 0.8f;
            label.sortingLayerType = SortingLayerType.Farther;
            Play.Do("wait 0.1");
            Assert.Equal("Hello", label.label.text);
            Assert.Equal(60, label.label.fontSize);
            Assert.Equal("rounded-w9", label.label.trueTypeFont.name);
            Assert.Equal(0.8f, label.label.alpha);
            label.alpha = 0.5f;
            // Alpha and text set after the label performs reach the inner label at once, with no
            // wait.
            Assert.Equal(0.5f, label.label.alpha);
            // depth 5 places the label at z -5.
            Assert.Equal(-5f, label.transform.localPosition.z);
            Assert.Equal("Farther", label.label.drawCall.GetComponent<Renderer>().sortingLayerName);
            label.text = "Bye";
            Assert.Equal("Bye", label.label.text);

            TopPanel fixedPanel = Title().GetAnchor(Anchor.Side.TopLeft).Instantiate<TopPanel>();
            fixedPanel.type = TopPanel.Type.Fixed;
            TopPanel fluidPanel = Title().GetAnchor(Anchor.Side.TopRight).Instantiate<TopPanel>();
            fluidPanel.type = TopPanel.Type.Fluid;
            Sprite inside = fixedPanel.Instantiate<Sprite>();
            inside.atlasName = FrameworkTests.Atlas;
            inside.imageName = "icon";
            inside.sortingOrder = 7;
            Play.Do("wait 0.1");
            // Fixed gives a panel with static widgets and Fluid does not. A sprite created inside
            // the fixed panel is drawn by that panel.
            Assert.True(fixedPanel.panel.widgetsAreStatic);
            Assert.False(fluidPanel.panel.widgetsAreStatic);
            Assert.Same(fixedPanel.panel, inside.sprite.panel);
            Assert.Equal(7, inside.sprite.drawCall.GetComponent<Renderer>().sortingOrder);
        }

        // A sprite 100 px square at (x, y) from an anchor of the title's container, counting its taps.
        static Sprite Anchored(Anchor.Side side, float x, float y, List<string> taps)
        {
            // The image is the atlas entry named after the side, and z -100 puts the sprite in
            // front.
            Sprite sprite = Title().Instantiate<Sprite>(side);
            sprite.atlasName = FrameworkTests.Atlas;
            sprite.imageName = side.ToString();
            sprite.position = new Vector3(x, y, -100);
            sprite.autoAttachBoxColliderOnPerform = true;
            sprite.didTapDelegate += ge => taps.Add(side.ToString());
            return sprite;
        }

        static void AnchorSides()
        {
            Play.Start();
            Play.Do("wait 8");
            List<string> taps = new List<string>();
            Sprite[] sprites =
            {
                Anchored(Anchor.Side.TopLeft, 100, -100, taps),
                Anchored(Anchor.Side.TopCenter, 0, -100, taps),
                Anchored(Anchor.Side.MiddleRight, -100, 0, taps),
                Anchored(Anchor.Side.BottomLeft, 100, 100, taps),
                Anchored(Anchor.Side.BottomRight, -100, 100, taps),
            };
            Play.Do("wait 0.2");
            foreach (Sprite sprite in sprites)
            {
                // Sizes are set only after the 0.2 s wait, since the box collider is attached when
                // the sprite performs.
                sprite.boxColliderSize = new Vector3(100, 100, 0);
            }
            // TopLeft (100, -100) becomes local (100 - 1136, 768 - 100) = (-1036, 668), measured
            // from the container's centre at screen (1136, 768).
            Assert.Equal(new Vector3(-1036, 668, -100), sprites[0].transform.localPosition);
            // Taps count up from the bottom: TopLeft at (100, -100) is screen (100, 1436), and
            // MiddleRight at (-100, 0) is (2172, 768). The last tap, at the centre (1136, 768), is
            // on no sprite.
            Play.Do(At("tap", 100, 1436), "wait 0.6", At("tap", 1136, 1436), "wait 0.6", At("tap", 2172, 768), "wait 0.6",
                At("tap", 100, 100), "wait 0.6", At("tap", 2172, 100), "wait 0.6", At("tap", 1136, 768), "wait 0.6");
            // Five taps were recorded, in tap order, and the centre tap added nothing.
            Assert.Equal(new[] { "TopLeft", "TopCenter", "MiddleRight", "BottomLeft", "BottomRight" }, taps);
        }

        static void Colliders()
        {
            Play.Start();
            Play.Do("wait 8");
            List<string> taps = new List<string>();
            Sprite box = FrameworkTests.NewSprite("box", 300, 300);
            box.dimensionMode = DimensionMode.Unity3D;
            Sprite sphere = FrameworkTests.NewSprite("sphere", 700, 300);
            sphere.dimensionMode = DimensionMode.Unity3D;
            Sprite box2D = FrameworkTests.NewSprite("box2D", 1100, 300);
            Sprite circle = FrameworkTests.NewSprite("circle", 1500, 300);
            Sprite front = FrameworkTests.NewSprite("front", 1900, 300);
            Sprite back = FrameworkTests.NewSprite("back", 1900, 300);
            // Subtracting (1136, 768) turns back's screen point into container coordinates, and z
            // -50 sets its depth.
            back.position = new Vector3(1900 - 1136, 300 - 768, -50);
            foreach (Sprite s in new[] { box, sphere, box2D, circle, front, back })
            {
                s.didTapDelegate += ge => taps.Add(s.imageName);
            }
            Play.Do("wait 0.2");
            box.AddBoxCollider();
            box.boxColliderSize = new Vector3(200, 100, 10);
            sphere.AddSphereCollider();
            sphere.sphereColliderRadius = 50;
            box2D.AddBoxCollider2D();
            box2D.boxColliderSize = new Vector3(200, 100, 0);
            circle.AddCircleCollider2D().radius = 50;
            front.colliderIsTrigger = true;
            front.AddBoxCollider2D();
            front.boxColliderSize = new Vector3(100, 100, 0);
            back.AddBoxCollider2D().size = new Vector2(100, 100);
            // Setting the engine collider's size directly reads back through boxColliderSize, and
            // circle's radius reads back through sphereColliderRadius.
            Assert.Equal(new Vector3(100, 100, 0), back.boxColliderSize);
            Assert.Equal(50f, circle.sphereColliderRadius);

            // Each tap is inside its shape: (390, 340) is 90 right and 40 up from the box centre,
            // within the 100 by 50 half sizes. The sphere and circle taps are 45 up, within radius
            // 50.
            Play.Do(At("tap", 390, 340), "wait 0.6", At("tap", 700, 345), "wait 0.6", At("tap", 1190, 340), "wait 0.6", At("tap", 1500, 345), "wait 0.6");
            Assert.Equal(new[] { "box", "sphere", "box2D", "circle" }, taps);
            // (390, 360) is 60 up, past the half-height of 50. (740, 340) is about 56.6 from the
            // sphere's centre: inside a 100 square but outside radius 50, so only the round shape
            // rejects it.
            Play.Do(At("tap", 390, 360), "wait 0.6", At("tap", 740, 340), "wait 0.6", At("tap", 1190, 360), "wait 0.6", At("tap", 1540, 340), "wait 0.6");
            Assert.Equal(4, taps.Count);

            // With the Root's penetration flags still off, a tap on the trigger front reaches
            // front alone.
            Play.Do(At("tap", 1900, 300), "wait 0.6");
            Assert.Equal("front", taps[4]);
            Assert.Equal(5, taps.Count);
            // Between them, a plain collider with no component of the framework.
            GameObject plain = new GameObject("plain");
            plain.transform.SetParent(back.transform.parent, false);
            plain.transform.localPosition = back.transform.localPosition + new Vector3(0, 0, -25);
            plain.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            plain.GetComponent<BoxCollider2D>().isTrigger = true;
            // Both Root flags are needed before a tap goes on through the trigger front and the
            // plain trigger to back.
            GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>().isPenetrableTap = true;
            GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>().isFingerEventPenetrable = true;
            Play.Do(At("tap", 1900, 300), "wait 0.6");
            Assert.Equal(new[] { "front", "back" }, taps.GetRange(5, 2));
            front.colliderIsTrigger = false;
            front.RemoveAllCollider();
            front.AddBoxCollider2D();
            front.boxColliderSize = new Vector3(100, 100, 0);
            Play.Do("wait 0.1", At("tap", 1900, 300), "wait 0.6");
            // Once front is no longer a trigger, the tap stops there again.
            Assert.Equal(new[] { "front" }, taps.GetRange(7, taps.Count - 7));

            box.RemoveAllCollider();
            box2D.RemoveAllCollider();
            circle.RemoveAllCollider();
            Play.Do("wait 0.1", At("tap", 300, 300), "wait 0.6", At("tap", 1100, 300), "wait 0.6", At("tap", 1500, 300), "wait 0.6");
            // Taps at the three centres add nothing once their colliders are removed, so the count
            // stays 5 + 2 + 1 = 8. The sphere, not part of that removal, keeps its collider.
            Assert.Equal(8, taps.Count);
            Assert.Null(box.GetComponent<Collider>());
            Assert.NotNull(sphere.GetComponent<SphereCollider>());

            // Behind a trigger in 3D, a plain collider with no component of the framework.
            sphere.GetComponent<SphereCollider>().isTrigger = true;
            GameObject plain3D = new GameObject("plain3D");
            plain3D.transform.SetParent(sphere.transform.parent, false);
            plain3D.transform.localPosition = sphere.transform.localPosition + new Vector3(0, 0, 50);
            plain3D.AddComponent<BoxCollider>().size = new Vector3(100, 100, 10);
            // plain3D sits 50 along z from the sphere, which is now a trigger.
            Play.Do(At("tap", 700, 300), "wait 0.6");
            Assert.Equal("sphere", taps[8]);
            // The tap reaches the sphere, and the plain collider, which has none of the
            // framework's components, leaves no NullReferenceException in Play.Errors.
            Assert.DoesNotContain(Play.Errors, e => e.Contains("NullReferenceException"));
        }

        // The game's Resources with a masked texture of the given size (its mask maskWidth x maskHeight) listed
        // and drawn, for the player's --resources.
        static string ResourcesWithMaskedTexture(string name, int width, int height, int maskWidth, int maskHeight)
        {
            // The name contains folders, so the directory is created before writing. Both PNGs are
            // blank textures of the requested sizes.
            string dir = FrameworkTests.ResourcesWith(null, "2\t2-0\t" + name + "\t0\t1\t0\n");
            string file = System.IO.Path.Combine(dir, "Textures", name);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            System.IO.File.WriteAllBytes(file + ".png", new Texture2D(width, height).EncodeToPNG());
            System.IO.File.WriteAllBytes(file + ".mask.png", new Texture2D(maskWidth, maskHeight).EncodeToPNG());
            return dir;
        }

        static Texture NewTexture(string image, float x, float y, Vector2 size)
        {
            Texture texture = Title().Instantiate<Texture>();
            texture.imageName = image;
            texture.textureSize = size;
            // Takes a screen point: subtracting (1136, 768) converts it to container coordinates,
            // and z -100 puts the texture in front.
            texture.position = new Vector3(x - 1136, y - 768, -100);
            return texture;
        }

        static void Clipping()
        {
            Play.Start(null, "--resources", ResourcesWithMaskedTexture("Pavilion08/Clip/img_clip", 1024, 512, 256, 256));
            Play.Do("wait 8");
            Texture texture = NewTexture("Pavilion08/Clip/img_clip", 1136, 768, new Vector2(512, 256));
            ClippingContent clipping = ClippingContent.AddComponentTo(texture);
            Play.Do("wait 0.2");
            Material material = texture.texture.material;
            // Scale (0.25, 0.5) below is the 256 by 256 mask over the 1024 by 512 image: 256/1024
            // and 256/512.
            Assert.Equal("ZennoVik/ClippingMasked", material.shader.name);
            // The engine keeps a texture's scale and offset in "<name>_ST" (scale x, y; offset z, w).
            Assert.Equal(new Vector4(0.25f, 0.5f, 0f, 0f), material.GetVector("_MainTex_ST"));

            clipping.MoveTextureOffset(128, 64);
            // Pixels are divided by the 512 by 256 textureSize: 128/512 = 0.25 and 64/256 = 0.25.
            Assert.Equal(new Vector2(0.25f, 0.25f), material.GetTextureOffset("_MainTex"));
            clipping.MoveTextureOffsetY(-128);
            // y becomes -128/256 = -0.5 with the earlier 0.25 not added, while x stays.
            Assert.Equal(new Vector2(0.25f, -0.5f), material.GetTextureOffset("_MainTex"));

            clipping.ScrollTextureOffset(ClippingContent.ScrollAxis.LeftToRight, 1f);
            Play.Do("wait 0.25");
            Assert.InRange(material.GetTextureOffset("_MainTex").x, 0.2f, 0.3f);
            Assert.Equal(-0.5f, material.GetTextureOffset("_MainTex").y);
            Play.Do("wait 0.5");
            Assert.InRange(material.GetTextureOffset("_MainTex").x, -0.3f, -0.2f);
            Play.Do("wait 0.5");
            // The readings at 0.25, 0.75 and 1.25 s return to the same x, so at speed 1 the offset
            // wraps within a one-second cycle while y holds at -0.5.
            Assert.InRange(material.GetTextureOffset("_MainTex").x, 0.2f, 0.3f);

            Object.Destroy(clipping);
            Play.Do("wait 0.1");
            // Destroying the component restores the other shader and the default offset and scale
            // of the same material.
            Assert.Equal("ZennoVik/AlphaChannelMask", material.shader.name);
            Assert.Equal(Vector2.zero, material.GetTextureOffset("_MainTex"));
            Assert.Equal(Vector2.one, material.GetTextureScale("_MainTex"));
        }

        // The red of a pixel of the texture (origin bottom-left), as the texture encodes it.
        static float Red(Texture2D texture, int x, int y)
        {
            BigGustave.Png png = BigGustave.Png.Open(texture.EncodeToPNG());
            // The decoded PNG counts rows from the top, so y is flipped. Dividing by 255 maps red
            // to 0 to 1.
            return png.GetPixel(x, texture.height - 1 - y).R / 255f;
        }

        static void Scratch()
        {
            Play.Start();
            Play.Do("wait 8");
            Texture plain = NewTexture("alert_background", 500, 500, new Vector2(400, 400));
            // A texture set up as here, without the Scratchable shader or a collider, is refused.
            Assert.Throws<ZennoVikException>(() => ScratchableContent.AddComponentTo(plain, null, ScratchableContent.DetectionMode.Texture, 0.5f, null, 10, 10, false, 0f));

            Texture card = NewTexture("Pavilion08/Background/bg_pro_dining", 1136, 768, new Vector2(400, 400));
            card.shader = Shader.Find("ZennoVik/Scratchable");
            Play.Do("wait 0.2");
            card.AddBoxCollider2D();
            card.boxColliderSize = new Vector3(440, 440, 0);
            // Even with the shader and collider in place, these arguments are refused; those on
            // the next call are accepted.
            Assert.Throws<ZennoVikException>(() => ScratchableContent.AddComponentTo(card, null, ScratchableContent.DetectionMode.Texture, 0.5f, new Vector2(200, 4), 10, 10, false, 0f));
            int done = 0;
            ScratchableContent scratch = ScratchableContent.AddComponentTo(card, () => done++, ScratchableContent.DetectionMode.Texture, 0.5f, new Vector2(4, 4), null, 10, false, 0f);
            Play.Do("wait 0.1");
            Material material = card.texture.material;
            Texture2D mask = (Texture2D)material.GetTexture("_MaskTex");
            // 40 is the card's 400 over the 10 passed, so one mask pixel covers 10 screen pixels.
            Assert.Equal(new Vector4(40, 40, 0, 0), material.GetVector("_Resolutions"));
            Assert.Equal(new Vector2(40, 40), new Vector2(mask.width, mask.height));

            Play.Do(At("down", 986, 618), At("move", 1036, 618), "wait 0.1", At("up", 1036, 618));
            // The card's bottom-left is at (936, 568), so (986, 618) maps to mask pixel (50/10,
            // 50/10) = (5, 5). A drag before Activate leaves it unscratched.
            Assert.Equal(0f, Red(mask, 5, 5));
            scratch.Activate();
            // The two lower rows, cell by cell: the bottom-left corner of the card is at (936, 568).
            Play.Do(At("down", 986, 618), At("move", 1036, 618), At("move", 1136, 618), At("move", 1236, 618), At("move", 1286, 618),
                At("move", 1286, 718), At("move", 1186, 718), At("move", 1086, 718));
            // After Activate, the drag along y 618 (mask row 5) and back along 718 (row 15)
            // scratches (5, 5) fully, but completion is not yet reached.
            Assert.Equal(1f, Red(mask, 5, 5));
            // Pixel (5, 35) lies 200 screen pixels above the upper drag row, out of the brush's
            // reach.
            Assert.Equal(0f, Red(mask, 5, 35));
            Assert.Equal(0, done);
            // On the collider, a little larger than the card, but off the card, then the last cell.
            Play.Do(At("move", 916, 718), At("move", 986, 718), At("up", 986, 718));
            Assert.DoesNotContain(Play.Errors, e => e.Contains("IndexOutOfRangeException"));
            // The point (986, 718) is the last one needed to cover the card's lower half, matching
            // the 0.5 passed, so the callback fires once.
            Assert.Equal(1, done);
            // (1286 - 936)/10 = 35 and (718 - 568)/10 = 15, a point scratched on the earlier move.
            // Pixel (5, 25), 10 mask pixels above the scratched (5, 15), should read about half.
            Assert.Equal(1f, Red(mask, 35, 15));
            // Next to a scratched cell the mask fades out over the default distance.
            Assert.InRange(Red(mask, 5, 25), 0.4f, 0.6f);
        }
    }
}
