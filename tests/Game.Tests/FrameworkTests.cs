/*
 * Runs the ZennoVik framework inside the game's player. Each xUnit fact hands one static scenario
 * to Isolated.Run. Each scenario starts the player with Play.Start and waits out the title's
 * start-up. It then adds sprites to the title container through NewSprite and moves time and the
 * finger with Play.Do commands, asserting on positions, scales, image names and stored values
 * after each step. ResourcesWith builds a throwaway copy of the game's Resources folder for
 * scenarios that need another volume setting or an extra listed asset, and the player reads that
 * copy through --resources.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZennoVik.Behaviour;
using Sprite = ZennoVik.Component.Sprite;

namespace Game.Tests
{
    // The framework's parts (src/ZennoVik) that the game does not open, as a caller uses them:
    // through the Root and a container the game set up, driven by the player's input.
    public class FrameworkTests
    {
        /// <summary>
        /// Each fact passes its own type and the scenario's method name to Isolated.Run, so the
        /// scenario bodies are static, take no arguments and report failure only through the
        /// asserts they throw.
        /// </summary>
        [Fact] public void ButtonPumpAndSpriteAnimationFollowTheFinger() => Isolated.Run(GetType(), nameof(ButtonPumpSpriteAnimation));

        [Fact] public void ScrollableDraggableAndDeltaRecorderFollowDrags() => Isolated.Run(GetType(), nameof(Drags));

        [Fact] public void PagerTurnsPagesAndItsPointersFollow() => Isolated.Run(GetType(), nameof(PagerPages));
        [Fact] public void EllipseAndProgressBarRunTheirMotion() => Isolated.Run(GetType(), nameof(EllipseProgress));

        [Fact] public void TweensReachTheirTargetsAndRunTheirCallbacks() => Isolated.Run(GetType(), nameof(Tweens));
        [Fact] public void SequencesRunTheirStepsInOrderAndStop() => Isolated.Run(GetType(), nameof(Sequences));

        [Fact] public void ResourceLoaderPlaysAtSettingVolumesLoadsImagesAndSavesCaptures() => Isolated.Run(GetType(), nameof(LoaderServices));
        [Fact] public void KeyEventsGoNewestFirstAndStopAtTheFirstTrue() => Isolated.Run(GetType(), nameof(KeyEvents));
        [Fact] public void I18NPlayerPrefsPermanentAndSettings() => Isolated.Run(GetType(), nameof(Services));

        /// <summary>
        /// The atlas that every sprite made by NewSprite reads its image from, so names such as
        /// btn_a, anim_01 or pointer_on must exist in it for the image asserts below to hold.
        /// </summary>
        internal const string Atlas = "Pavilion08/Title/TitleCommon";

        /// <summary>
        /// Looks the container up by its full path under Root/Camera on every call, so it only
        /// finds it once the title is up; each scenario calls it after its opening wait.
        /// </summary>
        internal static ZennoVik.Component.Container Title()
        {
            return Play.Find("Root/Camera/ContainerS01_Title").GetComponent<ZennoVik.Component.Container>();
        }

        // A sprite of the title's atlas, added to the title's container as a caller would, at (x, y) in screen pixels.
        internal static Sprite NewSprite(string image, float x, float y)
        {
            Sprite sprite = Title().Instantiate<Sprite>();
            sprite.atlasName = Atlas;
            sprite.imageName = image;
            // Screen pixels become container coordinates by moving the origin to (1136, 768):
            // NewSprite(.., 300, 300) lands at (-836, -468), and z -100 is the same for every
            // sprite made here.
            sprite.position = new Vector3(x - 1136, y - 768, -100);
            return sprite;
        }

        static void ButtonPumpSpriteAnimation()
        {
            Play.Start();
            Play.Do("wait 8");
            Sprite swell = NewSprite("btn_a", 300, 300);
            Sprite scale = NewSprite("btn_b", 700, 300);
            Sprite change = NewSprite("btn_c_off", 1100, 300);
            // Three buttons, one per effect: Swell, the default with no type given, and
            // ChangeImage, which swaps btn_c_off for btn_c_on while pressed.
            Button.AddComponentTo(swell, Button.EffectType.Swell);
            Button.AddComponentTo(scale);
            Button.AddComponentTo(change, Button.EffectType.ChangeImage);
            Pump pump = Pump.AddComponentTo(swell, 0f, 1.2f, 0.5f);
            // A second Pump on the same sprite is refused and yields null, so the first one, with
            // 0, 1.2 and 0.5, stays the only one.
            Assert.Null(Pump.AddComponentTo(swell));
            Play.Do("wait 0.3");

            // Pressing the Swell button and holding it 0.2 s brings its scale to 1.1.
            Play.Do("down 300 300", "wait 0.2");
            Assert.Equal(1.1f, swell.transform.localScale.x, 3);
            // Sliding the finger off onto the other button brings the Swell button back to about
            // 1, while the Pump's looping sequence keeps running under its name.
            Play.Do("move 700 300", "wait 0.1");
            Assert.Equal(1f, swell.transform.localScale.x, 1);
            Assert.True(swell.sequence.Load("Behaviour:Pump:Loop").running);
            // Releasing over the default button leaves it at scale 1, because the touch began on
            // another button.
            Play.Do("up 700 300");
            Assert.Equal(1f, scale.transform.localScale.x, 3);

            // The default button scales to 1.1 at once on press, with no wait, and back to 1 on
            // release.
            Play.Do("down 700 300");
            Assert.Equal(1.1f, scale.transform.localScale.x, 2);
            Play.Do("up 700 300");
            Assert.Equal(1f, scale.transform.localScale.x, 2);

            Play.Do("down 1100 300");
            // The press changes both the component's imageName and the name on the underlying
            // sprite; the release restores only the latter, which is what is checked.
            Assert.Equal("btn_c_on", change.imageName);
            Assert.Equal("btn_c_on", change.sprite.spriteName);
            Play.Do("up 1100 300");
            Assert.Equal("btn_c_off", change.sprite.spriteName);

            Sprite anime = NewSprite("anim_03", 1500, 300);
            Play.Do("wait 0.1");
            // The image goes 03, 02, 01 before the animation is added, so the animation starts
            // from anim_01 with the prefix anim_.
            anime.imageName = "anim_02";
            anime.imageName = "anim_01";
            SpriteAnimation animation = SpriteAnimation.AddComponentTo(anime, "anim_", 10, false);
            Play.Do("wait 0.15");
            // After 0.15 s the animation has moved one frame, from anim_01 to anim_02.
            Assert.Equal("anim_02", anime.sprite.spriteName);
            // Stopped, the frame holds at anim_02 through a 0.3 s wait, which shows the stop
            // freezes the current frame rather than resetting it.
            animation.StopAnimation();
            Play.Do("wait 0.3");
            Assert.Equal("anim_02", anime.sprite.spriteName);
            animation.StartAnimation();
            Play.Do("wait 0.5");
            // Restarted, it reaches anim_03 within 0.5 s, the last image of the three.
            Assert.Equal("anim_03", anime.sprite.spriteName);

            // On sprites whose image, and so whose atlas, is not there yet, animations wait for it without failing.
            Sprite late = NewSprite("", 1800, 300);
            SpriteAnimation.AddComponentTo(late, "anim_", 10, false);
            // This one, made with true, is never given an image at all; only the absence of
            // exceptions in Play.Errors is checked for it.
            SpriteAnimation.AddComponentTo(NewSprite("", 1800, 700), "anim_", 10, true);
            Play.Do("wait 0.3");
            // The image is set 0.3 s after the animation was added, and the animation still
            // reaches anim_03.
            late.imageName = "anim_01";
            Play.Do("wait 0.5");
            Assert.Equal("anim_03", late.sprite.spriteName);
            Assert.DoesNotContain(Play.Errors, error => error.Contains("Exception"));
        }
    
        static void Drags()
        {
            Play.Start();
            Play.Do("wait 8");
            // The list is created at (-736, 32), but the position checks below read 0 and 100, so
            // they are taken after ScrollableContent has moved the sprite into its SpriteOuter
            // parent.
            Sprite list = NewSprite("list", 400, 800);
            ScrollableContent scroll = ScrollableContent.AddComponentTo(list, ScrollableContent.ScrollAxis.Vertical, new Vector2(128, 100), new Vector2(128, 400));
            Sprite piece = NewSprite("piece", 1000, 800);
            DraggableContent.AddComponentTo(piece);
            Sprite pad = NewSprite("pad", 1600, 800);
            DeltaRecorder recorder = DeltaRecorder.AddComponentTo(pad);
            int right = 0;
            recorder.triggerDelegateThresholdPositiveX = 100;
            recorder.onExceedThresholdPositiveX = () => right++;
            Sprite deep = NewSprite("piece", 700, 200);
            // The extra 5 does not change the collider size, as the assert comparing it with the
            // plain draggable shows.
            DraggableContent.AddComponentTo(deep, 5);
            Sprite pad2 = NewSprite("pad", 1600, 400);
            DeltaRecorder kept = DeltaRecorder.AddComponentTo(pad2, false);
            Sprite wheel = NewSprite("wheel", 400, 300);
            ScrollableContent.AddComponentTo(wheel, ScrollableContent.ScrollAxis.Vertical, new Vector2(128, 400), new Vector2(128, 800), null, true);
            ZennoVik.Component.Panel near = wheel.Instantiate<ZennoVik.Component.Panel>();
            wheel.Instantiate<ZennoVik.Component.Panel>().position = new Vector3(0, -200, 0);
            Play.Do("wait 0.2");
            // The pads are given colliders after the 0.2 s wait, before the first touch reaches
            // them.
            pad.AddBoxCollider2D();
            pad2.AddBoxCollider2D();
            Assert.Equal(piece.boxColliderSize, deep.boxColliderSize);
            Assert.Equal("SpriteOuter", list.transform.parent.name);
            Assert.NotNull(list.transform.parent.GetComponent<UIPanel>());

            // A 100 px vertical drag moves the list 100 on y and nothing on x.
            Play.Do("down 400 800", "move 400 850", "move 400 900");
            Assert.Equal(100f, list.position.y, 1);
            Assert.Equal(0f, list.position.x, 1);
            // The finger goes a further 180 px up and 30 px right, yet once released the list
            // rests at y 150 and x 0: the vertical axis ignores the horizontal move and the
            // content stops at 150.
            Play.Do("move 400 1000", "move 430 1080", "up 430 1080", "wait 0.4");
            Assert.Equal(150f, list.position.y, 1);
            Assert.Equal(0f, list.position.x, 1);

            Play.Do("drag 1000 800 1200 500", "wait 0.1");
            // The draggable follows the finger exactly: the drag is +200, -300 in screen pixels,
            // so -136 + 200 = 64 and 32 - 300 = -268.
            Assert.Equal(64f, piece.position.x, 1);
            Assert.Equal(-268f, piece.position.y, 1);

            // The drag counts from the touch at 1540, so +50 and +90 stay under the threshold of
            // 100 and no call is made yet.
            Play.Do("down 1540 800", "move 1590 800", "move 1630 800");
            Assert.Equal(0, right);
            // At +105 the threshold is passed: the delegate runs once and x is reset to 0.
            Play.Do("move 1645 800");
            Assert.Equal(1, right);
            Assert.Equal(0f, recorder.x);
            // After the reset, the delta counts from 1645,800, so the next move of +10, +10 reads
            // 10 on both axes.
            Play.Do("move 1655 810");
            Assert.Equal(10f, recorder.x, 1);
            Assert.Equal(10f, recorder.y, 1);
            // Lifting the finger clears x again.
            Play.Do("up 1655 810");
            Assert.Equal(0f, recorder.x);

            // Without the reset on hover, a new touch counts from where it starts.
            Play.Do("down 1540 400", "move 1560 400", "up 1560 400", "down 1600 400", "move 1610 400", "up 1610 400");
            // Two separate touches of 20 and 10 add up to 30 on the recorder made with false, so
            // its value is kept across touches.
            Assert.Equal(30f, kept.x, 1);

            // Scaled up at the centre, the nearest child grows evenly, and its depth is the same each time it is back.
            Play.Do("down 400 300", "move 400 350");
            Assert.Equal(1.375f, near.scale.x, 3);
            int depth = near.panel.depth;
            Play.Do("move 400 500", "move 400 350", "up 400 350");
            // After moving away and back, the child's panel depth is the one it had the first
            // time, so the depth is set by position, not by how many times the child was brought
            // forward.
            Assert.Equal(depth, near.panel.depth);
        }
    
        static void PagerPages()
        {
            Play.Start();
            Play.Do("wait 8");
            Sprite host = NewSprite("pager", 1136, 500);
            // Pages are laid 1000 apart on x: the first at 0, the next at 1000, as the assert on
            // pages[1] shows.
            Pager pager = Pager.AddComponentTo(host, Pager.Axis.Horizontal, new Vector2(1000, 0), false);
            Sprite[] pages = { NewSprite("page1", 1136, 768), NewSprite("page2", 1136, 768), NewSprite("page3", 1136, 768) };
            pager.Add(pages[0]);
            pager.AddNext(pages[1]);
            pager.AddNext(pages[2]);
            // The pointers are made as children of the host; the -1 and the horizontal setting are
            // passed as given.
            PageControl control = PageControl.AddComponentTo(host, pager, -1, new PageControl.Setting { axis = Pager.Axis.Horizontal });
            List<Pager.Vector> turns = new List<Pager.Vector>();
            // Every finished transition adds its outcome to turns, which lets the last assert
            // check the order of all three.
            pager.onAfterTransitionDelegate = (axis, vector) => turns.Add(vector);
            Play.Do("wait 0.2");
            // The collider is widened to 2000 by 600 so the drags, which start up to 464 px from
            // the host's centre, fall on it.
            host.AddBoxCollider2D();
            host.boxColliderSize = new Vector3(2000, 600, 0);
            // GetComponentsInChildren also returns the host's own sprite first, so the three
            // pointers are read at indexes 1 to 3.
            UISprite[] pointers = host.GetComponentsInChildren<UISprite>();
            Assert.Equal(new[] { "pointer_on", "pointer_off", "pointer_off" }, new[] { pointers[1].spriteName, pointers[2].spriteName, pointers[3].spriteName });
            Assert.Equal(-100f, pointers[1].transform.localPosition.x);
            Assert.Equal(1000f, pages[1].position.x);

            // A 500 px drag to the left turns to page 1: page 0 goes to -1000 and page 1 to 0, and
            // the lit pointer moves to the second.
            Play.Do("drag 1600 500 1100 500", "wait 1");
            Assert.Equal(1, pager.currentIndex);
            Assert.Equal(-1000f, pages[0].position.x, 1);
            Assert.Equal(0f, pages[1].position.x, 1);
            Assert.Equal(new[] { "pointer_off", "pointer_on", "pointer_off" }, new[] { pointers[1].spriteName, pointers[2].spriteName, pointers[3].spriteName });

            // A 200 px drag to the right is too short to turn back, so page 1 stays and the turn
            // is recorded as Canceled.
            Play.Do("drag 1000 500 1200 500", "wait 1");
            Assert.Equal(1, pager.currentIndex);
            Assert.Equal(0f, pages[1].position.x, 1);
            // Move turns the page from code and is recorded like a drag, as Positive for going
            // back to page 0.
            pager.Move(0);
            Play.Do("wait 1");
            Assert.Equal(0f, pages[0].position.x, 1);
            Assert.Equal("pointer_on", pointers[1].spriteName);
            Assert.Equal(new[] { Pager.Vector.Negative, Pager.Vector.Canceled, Pager.Vector.Positive }, turns);

            // On both axes a diagonal drag springs back on each, and a long vertical one turns the page.
            pager.axis = Pager.Axis.Both;
            // On both axes, a drag of -100, -100 turns neither way, and page 0 springs back to
            // 0,0.
            Play.Do("drag 1100 600 1000 500", "wait 1");
            Assert.Equal(0f, pages[0].position.x, 1);
            Assert.Equal(0f, pages[0].position.y, 1);
            // A 400 px drag down with only 20 px across turns to the next page even though the
            // pages lie along x.
            Play.Do("drag 1100 750 1080 350", "wait 1");
            Assert.Equal(1, pager.currentIndex);
        }

        static void EllipseProgress()
        {
            Play.Start();
            Play.Do("wait 8");
            Sprite planet = NewSprite("planet", 0, 0);
            // The planet's ellipse has its centre at 0,0 and radii 200 and 100, maps time onto 0°
            // to 90°, starts at 0°, lasts 1 s, with linear ease and no loop.
            Ellipse ellipse = Ellipse.AddComponentTo(planet, Vector2.zero, new Vector2(200, 100),
                new Ellipse.AngleMap(ZennoVik.Utility.Angle.Degree(0), ZennoVik.Utility.Angle.Degree(90)), ZennoVik.Utility.Angle.Degree(0),
                1f, ZennoVik.Tween.EaseType.linear, ZennoVik.Tween.LoopType.none);
            ellipse.Run();
            Sprite moon = NewSprite("moon", 0, 0);
            Ellipse.AddComponentTo(moon, new Vector2(100, 50), new Vector2(200, 100), ellipse.angleMap, ZennoVik.Utility.Angle.Degree(90),
                1f, ZennoVik.Tween.EaseType.linear, ZennoVik.Tween.LoopType.none).Run();
            Play.Do("wait 0.05");
            // Just after the start the planet is at x 200, the ellipse's point at 0° for a radius
            // of 200.
            Assert.Equal(200f, planet.position.x, 0);
            Play.Do("wait 1.2");
            // After the run it is at (0, 100), the point at 90°, and it stays there because the
            // motion does not loop.
            Assert.Equal(0f, planet.position.x, 1);
            Assert.Equal(100f, planet.position.y, 1);
            // The moon shares the angle map but has its own centre, 100,50, and starts at 90°; it
            // ends at (0, 50).
            Assert.Equal(0f, moon.position.x, 1);
            Assert.Equal(50f, moon.position.y, 1);

            Sprite bar = NewSprite("bar", 1136, 200);
            ProgressBar progress = ProgressBar.AddComponentTo(bar, ProgressBar.ProgressVector.LeftToRight);
            Play.Do("wait 0.2");
            UIPanel clip = bar.transform.parent.GetComponent<UIPanel>();
            Assert.Equal("SpriteOuter", bar.transform.parent.name);
            // The bar is wrapped in a clipping SpriteOuter whose region starts at centre x -128,
            // width 128, and height 128, so none of the bar is shown.
            Assert.Equal(new Vector4(-128, 0, 128, 128), clip.baseClipRegion);
            progress.Progress(1, 4);
            // One of four steps moves the clip's centre by a quarter of its 128 width, with no
            // wait: -128 + 32 = -96.
            Assert.Equal(-96f, clip.baseClipRegion.x);
            progress.Progress(1f);
            Play.Do("wait 1.1");
            // Progress to 1 is checked 1.1 s later, when the centre has reached -128 + 128 = 0.
            Assert.Equal(0f, clip.baseClipRegion.x);
        }
    
        /// <summary>
        /// Adds the tween component directly, gives it 0.5 s, and records its type name on
        /// completion, so done.Count counts the finished tweens.
        /// </summary>
        static T AddTween<T>(Sprite target, List<string> done) where T : ZennoVik.Tween.Base
        {
            T tween = target.gameObject.AddComponent<T>();
            tween.duration = 0.5f;
            tween.onCompleteCallback = () => done.Add(typeof(T).Name);
            return tween;
        }

        static void Tweens()
        {
            Play.Start();
            Play.Do("wait 8");
            List<string> done = new List<string>();
            Sprite a = NewSprite("a", 1136, 768);
            Sprite b = NewSprite("b", 1136, 768);
            Sprite c = NewSprite("c", 1136, 768);
            Play.Do("wait 0.1");
            ZennoVik.Tween.Alpha alpha = AddTween<ZennoVik.Tween.Alpha>(a, done);
            alpha.to = 0.5f;
            ZennoVik.Tween.Depth depth = AddTween<ZennoVik.Tween.Depth>(a, done);
            depth.to = 10;
            AddTween<ZennoVik.Tween.Position>(a, done).to = new Vector3(100, 200, -100);
            AddTween<ZennoVik.Tween.Rotation>(a, done).to = new Vector3(0, 0, 90);
            AddTween<ZennoVik.Tween.Scale>(a, done).to = new Vector3(2, 3, 1);
            AddTween<ZennoVik.Tween.PositionX>(b, done).to = 10;
            AddTween<ZennoVik.Tween.PositionY>(b, done).to = 20;
            AddTween<ZennoVik.Tween.PositionZ>(b, done).to = -30;
            AddTween<ZennoVik.Tween.RotationX>(b, done).to = 10;
            AddTween<ZennoVik.Tween.RotationY>(b, done).to = 20;
            AddTween<ZennoVik.Tween.RotationZ>(b, done).to = 30;
            AddTween<ZennoVik.Tween.ScaleX>(c, done).to = 2;
            AddTween<ZennoVik.Tween.ScaleY>(c, done).to = 3;
            ZennoVik.Tween.ScaleZ kept = AddTween<ZennoVik.Tween.ScaleZ>(c, done);
            kept.to = 4;
            // Only this tween keeps its component after finishing; every other one is set up to be
            // destroyed on completion.
            kept.destroyOnComplete = false;
            // Each sprite's tweens run at once; a has 5, b 6 and c 3, 14 in all.
            foreach (ZennoVik.Tween.Base tween in a.GetComponents<ZennoVik.Tween.Base>())
            {
                tween.Run();
            }
            foreach (ZennoVik.Tween.Base tween in b.GetComponents<ZennoVik.Tween.Base>())
            {
                tween.Run();
            }
            foreach (ZennoVik.Tween.Base tween in c.GetComponents<ZennoVik.Tween.Base>())
            {
                tween.Run();
            }
            Play.Do("wait 0.25");
            // Midway through the 0.5 s, alpha is between 1 and its target 0.5, and depth is
            // between 3 and 7, on its way to 10.
            Assert.InRange(a.alpha, 0.6f, 0.9f);
            Assert.InRange(a.depth, 3, 7);
            Play.Do("wait 0.4");
            // After 0.65 s all 14 completion callbacks have run.
            Assert.Equal(14, done.Count);
            Assert.Equal(0.5f, a.alpha, 3);
            Assert.Equal(10, a.depth);
            Assert.Equal(new Vector3(100, 200, -100), a.position);
            Assert.Equal(90f, a.transform.localRotation.eulerAngles.z, 1);
            Assert.Equal(new Vector3(2, 3, 1), a.transform.localScale);
            Assert.Equal(new Vector3(10, 20, -30), b.position);
            // Euler angles read back from the rotation are off by small float errors, so they are
            // compared with Vec3Comparer's tolerance of 0.01.
            Assert.Equal(new Vector3(10, 20, 30), b.transform.localRotation.eulerAngles, new Vec3Comparer());
            Assert.Equal(new Vector3(2, 3, 4), c.transform.localScale);
            // Finished tweens with the default setting remove themselves; c keeps exactly the
            // ScaleZ one.
            Assert.Empty(a.GetComponents<ZennoVik.Tween.Base>());
            Assert.Single(c.GetComponents<ZennoVik.Tween.Base>());

            // The helpers start their own tweens; MoveTo only sets x and y, which is why only a 2D
            // position is compared.
            ZennoVik.Utility.Tween.MoveTo(a, -50, 60, 0.3f, ZennoVik.Tween.EaseType.linear, ZennoVik.Tween.LoopType.none);
            b.ScaleTo(0.5f, 0.5f, 0.3f);
            c.FadeOut(0.3f);
            Play.Do("wait 0.4");
            Assert.Equal(new Vector2(-50, 60), (Vector2)a.position);
            Assert.Equal(0.5f, b.transform.localScale.x, 3);
            Assert.Equal(0f, c.sprite.alpha, 3);
            c.FadeIn(0.3f);
            a.Swell(1.5f, 0.3f);
            Play.Do("wait 0.4");
            Assert.Equal(1f, c.sprite.alpha, 3);
            Assert.Equal(1.5f, a.transform.localScale.x, 3);

            // Both pump up for 0.2 s, so at 0.25 s each is at about 1.1.
            b.PumpOnce(0.2f, ZennoVik.Tween.EaseType.linear, 0.2f, ZennoVik.Tween.EaseType.linear, 0f);
            c.Pump(0.2f, ZennoVik.Tween.EaseType.linear, 0.2f, ZennoVik.Tween.EaseType.linear, 0f);
            Play.Do("wait 0.25");
            Assert.Equal(1.1f, b.transform.localScale.x, 2);
            Assert.Equal(1.1f, c.transform.localScale.x, 2);
            Play.Do("wait 0.3");
            // PumpOnce comes back to 1 and removes its sequence, while Pump keeps its own sequence
            // to loop again.
            Assert.Equal(1f, b.transform.localScale.x, 2);
            Assert.False(b.sequence.Exists("Base:Pump:Once"));
            Assert.True(c.sequence.Exists("Base:Pump"));
        }

        /// <summary>
        /// Compares vectors with a 0.01 tolerance. GetHashCode returns the same value for all so
        /// that any two vectors within the tolerance still share a hash, which equality within a
        /// tolerance needs.
        /// </summary>
        sealed class Vec3Comparer : IEqualityComparer<Vector3>
        {
            public bool Equals(Vector3 x, Vector3 y) { return (x - y).magnitude < 0.01f; }
            public int GetHashCode(Vector3 v) { return 0; }
        }

        static void Sequences()
        {
            // The extra list line makes Pavilion08/AMB_kitchen loadable, for the music part of
            // this scenario.
            Play.Start(null, "--resources", ResourcesWith(null, "2\t3-4\tPavilion08/AMB_kitchen\t0\t0\t0\n"));
            Play.Do("wait 8");
            Sprite s = NewSprite("s", 1136, 768);
            ZennoVik.Utility.Sequence sequence = s.sequence;
            List<string> steps = new List<string>();
            bool go = false;
            // AddWithWait waits the 0.5 s its callback returns, Wait adds 0.5 s more,
            // WaitForResult polls go, WaitForFinishTween waits for MoveTo's 0.3 s, and
            // WaitForInstantiate waits for s.
            sequence.Init("a").Add(() => steps.Add("1")).AddWithWait(() => { steps.Add("2"); return 0.5f; })
                .Add(() => steps.Add("3")).Wait(0.5f).Add(() => steps.Add("4"))
                .WaitForResult(() => go).Add(() => steps.Add("5"))
                .Add(() => s.MoveTo(100, 0, 0.3f)).WaitForFinishTween().Add(() => steps.Add("6"))
                .WaitForInstantiate(s).Add(() => steps.Add("7")).Run();
            // A name still in use cannot be set up again while its sequence runs.
            Assert.Throws<ZennoVikException>(() => sequence.Init("a"));
            Play.Do("wait 0.1");
            // At 0.1 s only the steps before the first wait have run.
            Assert.Equal(new[] { "1", "2" }, steps);
            Play.Do("wait 0.5");
            // At 0.6 s the 0.5 s from AddWithWait is over and step 3 has run.
            Assert.Equal(new[] { "1", "2", "3" }, steps);
            Play.Do("wait 1");
            // At 1.6 s the 0.5 s Wait is over and step 4 has run; step 5 now waits on go.
            Assert.Equal(4, steps.Count);
            go = true;
            Play.Do("wait 0.1");
            // With go true, step 5 runs within 0.1 s and the 0.3 s move begins.
            Assert.Equal(5, steps.Count);
            Play.Do("wait 0.2");
            // At 0.2 s into the 0.3 s move, the tween wait still holds step 6.
            Assert.Equal(5, steps.Count);
            Play.Do("wait 0.3");
            // After the move, steps 6 and 7 run together, since s already exists when
            // WaitForInstantiate is reached.
            Assert.Equal(7, steps.Count);
            // A finished sequence is removed from its owner.
            Assert.False(sequence.Exists("a"));

            int loops = 0;
            // The first InitOrLoad makes the loop: one increment, then 0.1 s.
            sequence.InitOrLoad("loop", true).Add(() => loops++).Wait(0.1f);
            sequence.InitOrLoad("loop", true).Add(() => loops += 100).Run(true);
            Play.Do("wait 0.05");
            sequence.InitOrLoad("loop", true).Add(() => loops += 100).Run(true);
            Play.Do("wait 0.5");
            // loops stays between 4 and 6 after 0.55 s, about one increment per 0.1 s: the += 100
            // steps of the later calls never run, and the second Run(true) does not start another
            // loop.
            Assert.InRange(loops, 4, 6);
            // Stop ends the looping, but the sequence stays under its name until Remove.
            sequence.Load("loop").Stop();
            Play.Do("wait 0.3");
            int stopped = loops;
            Play.Do("wait 0.3");
            Assert.Equal(stopped, loops);
            Assert.True(sequence.Exists("loop"));
            sequence.Remove("loop");
            Assert.False(sequence.Exists("loop"));
            // Loading a name that is no longer there throws.
            Assert.Throws<ZennoVikException>(() => sequence.Load("loop"));

            ZennoVik.Utility.Sequence.SequenceCallbackDelegate dropped = () => steps.Add("dropped");
            // Remove takes the delegate out before Run, so only kept is recorded.
            sequence.Init("removed").Add(dropped).Add(() => steps.Add("kept")).Remove(dropped).Run();
            Play.Do("wait 0.1");
            Assert.Equal("kept", steps[steps.Count - 1]);
            Assert.DoesNotContain("dropped", steps);

            sequence.Init("now").Add(() => steps.Add("x")).Wait(0.2f).Add(() => steps.Add("y")).Run();
            // StopImmediately, called right after Run, ends the sequence at once: x has run, y
            // never does, and the name is gone.
            sequence.Load("now").StopImmediately();
            Play.Do("wait 0.5");
            Assert.Equal("x", steps[steps.Count - 1]);
            Assert.False(sequence.Exists("now"));

            // The button SE starts before the sequence, so WaitForFinishPlaySE has something to
            // wait on.
            ZennoVik.ResourceLoader.instance.PlaySE("Pavilion08/SE_00_button");
            sequence.Init("sound").WaitForFinishPlaySE().Add(() => steps.Add("se")).PlayVoice("Pavilion08/VO_01_title", 0f).Add(() => steps.Add("voice")).Run();
            Play.Do("wait 0.1");
            // At 0.1 s the SE is still playing, so se has not been recorded.
            Assert.NotEqual("se", steps[steps.Count - 1]);
            Play.Do("wait 30");
            // Within 30 s the SE ends and both se and voice are recorded, in that order.
            Assert.Equal("voice", steps[steps.Count - 1]);

            // The title's music loops, so the wait for the BGM lasts until it is stopped; likewise the custom source.
            ZennoVik.ResourceLoader.instance.PlayCustom("Pavilion08/AMB_kitchen", "Ambient", true);
            // WaitForFinishPlayBGM holds while the title BGM plays, and WaitForFinishPlayCustom
            // holds while Ambient plays.
            sequence.Init("music").WaitForFinishPlayBGM().Add(() => steps.Add("bgm")).WaitForFinishPlayCustom("Ambient").Add(() => steps.Add("custom"))
                .PlayBGM("Pavilion08/BGM_title", 0f).Add(() => steps.Add("once")).Run();
            Play.Do("wait 2");
            // 2 s on, neither wait has ended, so voice is still the last step recorded.
            Assert.Equal("voice", steps[steps.Count - 1]);
            ZennoVik.ResourceLoader.instance.StopBGM();
            Play.Do("wait 2");
            // Stopping the BGM releases the first wait; the custom wait still holds.
            Assert.Equal("bgm", steps[steps.Count - 1]);
            ZennoVik.ResourceLoader.instance.StopCustom("Ambient");
            Play.Do("wait 0.5");
            // Stopping Ambient releases the second wait.
            Assert.Equal("custom", steps[steps.Count - 1]);
            Play.Do("wait 1");
            // Then the BGM is played again and once is recorded.
            Assert.Equal("once", steps[steps.Count - 1]);
        }
    
        // The game's Resources with one more settings asset (if given) and more listed resources, for the player's --resources.
        internal static string ResourcesWith(string volumeSetting, string listLine)
        {
            // Each call gets a new folder, named by a Guid in N format, so a copy never meets a
            // file from another run, where File.Copy would throw.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
            // The whole Resources tree is copied under the same relative paths, so the Settings
            // and ResourceList folders written below exist.
            string source = System.IO.Path.Combine(Player.Host.RepoRoot(), "Resources");
            foreach (string file in System.IO.Directory.GetFiles(source, "*", System.IO.SearchOption.AllDirectories))
            {
                string target = System.IO.Path.Combine(dir, System.IO.Path.GetRelativePath(source, file));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                System.IO.File.Copy(file, target);
            }
            if (volumeSetting != null)
            {
                // The given text replaces the copied VolumeSetting.asset; a null leaves the game's
                // own settings in place.
                System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "Settings", "VolumeSetting.asset"), volumeSetting);
            }
            // The line is appended to the Android resource list; an empty string leaves the list
            // as copied.
            System.IO.File.AppendAllText(System.IO.Path.Combine(dir, "TextAssets", "ResourceList", "Android.txt"), listLine);
            return dir;
        }

        static void LoaderServices()
        {
            // The volumes set here, 0.5 BGM, 0.25 SE, 0.75 voice and 0.3 for Ambient, are what the
            // asserts read back from the audio sources.
            string resources = ResourcesWith("{ \"m_Script\": \"ZennoVik.Setting.VolumeSetting\", \"_volumeBGM\": 0.5, \"_volumeSE\": 0.25, "
                + "\"_volumeVoice\": 0.75, \"_volumeCustomNameList\": [\"Ambient\"], \"_volumeCustomValueList\": [0.3] }", "2\t3-4\tPavilion08/AMB_kitchen\t0\t0\t0\n");
            Play.Start(null, "--resources", resources);
            Play.Do("wait 8");
            ZennoVik.ResourceLoader loader = ZennoVik.ResourceLoader.instance;
            loader.PlaySE("Pavilion08/SE_00_button");
            loader.PlayCustom("Pavilion08/AMB_kitchen", "Ambient", true);
            Play.Do("wait 0.1");
            // SE and Voice are read through GetAudioSource, while Ambient has its own object under
            // AudioSources named after it.
            Assert.Equal(0.25f, loader.GetAudioSource("SE").volume);
            Assert.Equal(0.75f, loader.GetAudioSource("Voice").volume);
            Assert.Equal(0.3f, Play.Find("Root/Camera/AudioSources/Ambient").GetComponent<AudioSource>().volume);
            // The BGM is playing without being started here, so it is the title's own music.
            Assert.True(loader.isPlayingBGM() && loader.isPlayingSE() && loader.isPlayingCustom("Ambient"));
            loader.StopBGM();
            loader.StopCustom("Ambient");
            Play.Do("wait 0.1");
            Assert.False(loader.isPlayingBGM());
            Assert.False(loader.isPlayingCustom("Ambient"));
            // Stopping a custom source removes its object, not just its sound.
            Assert.Null(Play.Find("Root/Camera/AudioSources/Ambient"));

            string png = System.IO.Path.Combine(Play.Data, "remote.png");
            Texture2D source = new Texture2D(40, 30);
            // A 40 by 30 PNG is written to the player's data folder so both loaders can read it by
            // file URL.
            System.IO.File.WriteAllBytes(png, source.EncodeToPNG());
            ZennoVik.Component.Texture remote = Title().Instantiate<ZennoVik.Component.Texture>();
            // delayLoadImage is set so the texture waits for the loader rather than loading an
            // image of its own.
            remote.delayLoadImage = true;
            Play.Do("wait 0.1");
            loader.LoadImageFromURL(remote.gameObject, "file://" + png);
            ZennoVik.StreamAssetLoader stream = new ZennoVik.StreamAssetLoader();
            // StreamAssetLoader's coroutine runs on the texture component and stores its result
            // under the key given, remote.
            remote.StartCoroutine(stream.LoadTexture2D("remote", "file://" + png));
            Play.Do("wait 0.2");
            Assert.Equal(40, remote.texture.mainTexture.width);
            Assert.Equal(30, stream.texture2Ds["remote"].height);

            bool? saved = null;
            // The capture's callback sets saved; the returned path is under DCIM/Album and starts
            // with shot-.
            string path = ZennoVik.ScreenCaptureManager.instance.Save("Album", "shot", new Vector2(200, 100), Vector2.zero, true, false, (ok, p) => saved = ok);
            Play.Do("wait 0.5");
            Assert.True(saved);
            Assert.StartsWith(System.IO.Path.Combine(Play.Data, "DCIM", "Album", "shot-"), path);
            Assert.True(System.IO.File.Exists(path));
            // The capture also leaves exactly one file under Gallery/Album.
            Assert.Single(System.IO.Directory.GetFiles(System.IO.Path.Combine(Play.Data, "Gallery", "Album")));
            // The camera made for the capture is gone once it is saved.
            Assert.Null(Play.Find("Root/Camera/TemporaryCamera"));
        }

        static void KeyEvents()
        {
            Play.Start();
            Play.Do("wait 8");
            // The key manager is reached through the game's Root component, as the game itself
            // reaches it.
            ZennoVik.KeyEventManager keys = GameObject.Find("Root").GetComponent<Controller.Pavilion08.Root>().keyEventManager;
            Sprite lower = NewSprite("lower", 100, 100);
            Sprite upper = NewSprite("upper", 200, 100);
            List<string> calls = new List<string>();
            // Keys the game itself never names, by their codes (the player's key command takes a code too).
            KeyCode enter = (KeyCode)13;
            KeyCode space = (KeyCode)32;
            // Handlers go newest first: upper runs first, returns false so the key goes on, and
            // lower returns true, which stops it.
            keys.RegisterKeyDownEvent(lower, enter, () => { calls.Add("lower"); return true; });
            keys.RegisterKeyDownEvent(upper, enter, () => { calls.Add("upper"); return false; });
            keys.RegisterKeyUpEvent(upper, space, () => { calls.Add("space"); return true; });
            Play.Do("key 13");
            Assert.Equal(new[] { "upper", "lower" }, calls);
            // The title's container is still there after the key.
            Assert.Equal("ContainerS01_Title", Title().name);

            Object.Destroy(upper);
            // After the destroyed sprite is gone, only lower's handler is called; the wait lets
            // Unity finish the destroy first.
            Play.Do("wait 0.1", "key 13");
            Assert.Equal(new[] { "upper", "lower", "lower" }, calls);
            // Destroying the sprite does not drop its handlers from the manager;
            // RemoveKeyEventHandlersByComponent does.
            Assert.True(keys.ExistsKeyUpEventHandler(space));
            keys.RemoveKeyEventHandlersByComponent(upper);
            Assert.False(keys.ExistsKeyUpEventHandler(space));
            keys.RemoveKeyEventHandlersByComponent(lower);
            Assert.False(keys.ExistsKeyDownEventHandler(enter));
            // With no handler left for Enter, the key adds no call.
            Play.Do("key 13");
            Assert.Equal(3, calls.Count);

            // A handler that opens a modal on its own key and lets the key go on down the stack.
            keys.RegisterKeyDownEvent(lower, enter, () => { calls.Add("below"); return true; });
            // This newest handler adds a modal handler and returns false, so the key goes on down
            // to below, which returns true.
            keys.RegisterKeyDownEvent(lower, enter, () => { keys.RegisterKeyDownEvent(lower, enter, () => { calls.Add("modal"); return true; }); return false; });
            Play.Do("key 13", "key 13");
            // The first press records only below, so a handler added during a key's dispatch is
            // not called for that key; the second press calls modal, which stops it.
            Assert.Equal(new[] { "upper", "lower", "lower", "below", "modal" }, calls);
        }

        static void Services()
        {
            string resources = ResourcesWith(null, "");
            // A float value of 2.5, written with a dot, for the Japanese localization.
            System.IO.File.WriteAllText(System.IO.Path.Combine(resources, "Localizations", "Japanese.float"), "KEY0000000000 = 2.5\n");
            // The player is started with English, but only ja_JP is listed, so Japanese is the
            // language in use.
            Play.Start(null, "--language", "English", "--resources", resources);
            Play.Do("wait 8");
            Assert.Equal(SystemLanguage.Japanese, ZennoVik.I18N.currentLanguage);
            Assert.Equal(ZennoVik.I18N.Locale.ja_JP, ZennoVik.I18N.currentLocale);
            Assert.Equal("ja", ZennoVik.I18N.currentLanguageCode);
            Assert.Equal("JP", ZennoVik.I18N.currentCountryCode);
            Assert.Equal(new[] { "ja_JP" }, ZennoVik.I18N.localeList);
            // This string comes from the Japanese localization in the copied Resources.
            Assert.Equal("ネットワークに接続できませんでした。\n通信環境のよい場所でもう一度お試しください。", ZennoVik.I18N.GetString("Alert.NetworkError.Message"));
            Assert.Equal("none", ZennoVik.I18N.GetString("Missing", "none"));
            Assert.Equal(7, ZennoVik.I18N.GetInt("Missing", 7));
            Assert.Equal(0.5f, ZennoVik.I18N.GetFloat("Missing", 0.5f));
            Assert.True(ZennoVik.I18N.GetBool("Missing", true));
            // A missing key with no default gives an empty string.
            Assert.Equal("", ZennoVik.I18N.GetString("Missing"));
            // The value files write floats with a dot, whatever the device's culture.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The reload runs under German culture, where a dot is not the decimal separator, and
            // the old culture is restored straight after.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            ZennoVik.Setting.LocalizationSetting.instance.localizeFloatKeyList = new[] { "Ratio" };
            ZennoVik.LocalizationManager.instance.Reload();
            System.Globalization.CultureInfo.CurrentCulture = culture;
            // The value is read as 2.5, so the reload parsed it without the current culture.
            Assert.Equal(2.5f, ZennoVik.I18N.GetFloat("Ratio"));
            ZennoVik.I18N.SwitchLanguage(SystemLanguage.English);
            // The switch changes the locale, but Alert.ButtonPositive has no English value, so the
            // default is returned, and without one an empty string.
            Assert.Equal("en_US", ZennoVik.I18N.currentLocale.ToString());
            Assert.Equal("OK", ZennoVik.I18N.GetString("Alert.ButtonPositive", "OK"));
            Assert.Equal("", ZennoVik.I18N.GetString("Alert.ButtonPositive"));
            ZennoVik.I18N.SwitchLanguage(SystemLanguage.Japanese);
            // Switching back brings the Japanese strings again.
            Assert.Equal("キャンセル", ZennoVik.I18N.GetString("Alert.ButtonNegative"));

            ZennoVik.PlayerPrefs.SetString("s", "text");
            ZennoVik.PlayerPrefs.SetInt("i", 3);
            ZennoVik.PlayerPrefs.SetFloat("f", 1.5f);
            ZennoVik.PlayerPrefs.SetBool("b", true);
            ZennoVik.PlayerPrefs.SetEnum("e", SystemLanguage.English);
            ZennoVik.PlayerPrefs.Flush();
            Assert.Equal("text", ZennoVik.PlayerPrefs.GetString("s"));
            Assert.Equal(3, ZennoVik.PlayerPrefs.GetInt("i"));
            Assert.Equal(1.5f, ZennoVik.PlayerPrefs.GetFloat("f"));
            Assert.True(ZennoVik.PlayerPrefs.GetBool("b"));
            Assert.Equal(SystemLanguage.English, ZennoVik.PlayerPrefs.GetEnum<SystemLanguage>("e"));
            Assert.Equal(9, ZennoVik.PlayerPrefs.GetInt("none", 9));
            // ZennoVik.PlayerPrefs and PreviewLabs.PlayerPrefs read the same stored keys.
            Assert.Equal("text", PreviewLabs.PlayerPrefs.GetString("s"));
            ZennoVik.PlayerPrefs.DeleteKey("s");
            Assert.False(ZennoVik.PlayerPrefs.HasKey("s"));
            ZennoVik.PlayerPrefs.DeleteAll();
            // DeleteAll also removes the keys set before it.
            Assert.False(ZennoVik.PlayerPrefs.HasKey("i"));

            ZennoVik.SceneProperties.instance.SetInt("count", 1);
            ZennoVik.SceneProperties.instance.IncrementInt("count");
            Assert.Equal(2, ZennoVik.SceneProperties.instance.GetInt("count"));
            // GetFloat with a default stores that default, as Has confirms afterwards.
            Assert.Equal(1.25f, ZennoVik.SceneProperties.instance.GetFloat("ratio", 1.25f));
            Assert.True(ZennoVik.SceneProperties.instance.Has("ratio"));
            Assert.Equal(SystemLanguage.Unknown, ZennoVik.SceneProperties.instance.GetEnum("lang", SystemLanguage.Unknown));
            ZennoVik.MemoryStats stats = ZennoVik.MemoryStats.instance;
            Play.Do("wait 0.1");
            Assert.True(stats.currentAlloc > 0 && stats.peakAlloc >= stats.currentAlloc);
            Assert.StartsWith("Memory: ", stats.CreateMemoryStatistics());
            Assert.NotNull(Play.Find("Permanent/SceneProperties"));
            Assert.NotNull(Play.Find("Permanent/MemoryStats"));
            // The Permanent objects outlive the scene load, so count is still 2 after AlvitroInit
            // loads.
            UnityEngine.SceneManagement.SceneManager.LoadScene("AlvitroInit");
            Play.Do("wait 0.1");
            Assert.Equal(2, ZennoVik.SceneProperties.instance.GetInt("count"));

            Assert.Equal(0, ZennoVik.Setting.BuildSetting.instance.assetBundleVersion);
            // These runs use the game's own settings, so the BGM volume is 1 and no custom volumes
            // are set.
            Assert.Equal(1f, ZennoVik.Setting.VolumeSetting.instance.volumeBGM);
            Assert.Empty(ZennoVik.Setting.VolumeSetting.instance.volumeCustomMap);
            Assert.Equal(SystemLanguage.Japanese, ZennoVik.Setting.LocalizationSetting.instance.defaultLanguage);
            Assert.Equal(ZennoVik.Component.DimensionMode.Unity2D, ZennoVik.Setting.MiscSetting.instance.defaultDimensionMode);

            // The resource list catalogues assets by their path under a project folder whose name holds parentheses.
            Application.dataPath = "/home/dev/Game (2)/Assets";
            // The paths sit under a project folder whose name has parentheses, and the list must
            // still find the part under Assets.
            ZennoVik.ResourceInformationList list = new ZennoVik.ResourceInformationList();
            list.AddByAssetPath(Application.dataPath + "/Resources/Textures/Title/Logo.png");
            list.AddByAssetPath(Application.dataPath + "/Supporting Files/AssetBundles/000003/Android/Font@Title@Main.unity3d");
            // A file under Resources is loaded as a Resource and is found by its path under
            // Textures, without the extension.
            Assert.Equal(ZennoVik.ResourceInformation.LoadType.Resource, list.Find(ZennoVik.ResourceInformation.ResourceType.Texture, "Title/Logo").loadType);
            // The bundle file name Font@Title@Main gives type Font and name Title/Main, and its
            // folder 000003 gives version 3.
            Assert.Equal(3, list.Find(ZennoVik.ResourceInformation.ResourceType.Font, "Title/Main").version);
        }
    }
}
