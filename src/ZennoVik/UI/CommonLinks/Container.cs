/*
 * Prepare adds a delegate to prepareDelegate that registers an Escape handler with the root's key
 * event manager, then calls the base Prepare. Perform waits for the base coroutine, logs a view
 * event and runs a timed Init sequence that builds the children. The main field ties the two
 * together: Perform fills it, and the Escape handler calls Hide on it, so the web view closes
 * before the screen leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.CommonLinks
{
    /// <summary>
    /// Screen that slides in from below, builds its children, then opens the web view; Escape
    /// hides the web view, slides the screen back down and hides it.
    /// </summary>
    public class Container : global::ZennoVik.Component.Container, IBase
    {
        /// <summary>
        /// Set in the first step of the Init sequence; the Escape handler relies on it to close the
        /// web view.
        /// </summary>
        public Main main;

        public Container()
        {

        }

        override public void Prepare()
        {

            prepareDelegate += delegate()
            {
                IBaseExtensions.Root(this).keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, delegate(){
                    sequence.InitOrLoad("Hide")
                                .Add(delegate()
                    {
                        main.Hide();
                        // Hiding the web view and sliding down start together; the 0.5 s wait
                        // gives the 0.25 s slide time to finish before the container is hidden
                        // through the root.
                        MoveToY(-1536, 0.25f);
                    }).Wait(0.5f).Add(delegate()
                    {
                        IBaseExtensions.Root(this).HideContainer<Container>();
                    }).Run();

                    return true;
                });

                return true;
            };

            base.Prepare();
        }

        override public IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());

            FlurryManager.logEvent("View:MoreApps");


            // Timeline: the children are built at once, the slide up to y 0 starts at 0.5 s and
            // ends at 1 s, and Main.Show runs at 1.5 s, once the screen is in place.
            sequence.InitOrLoad("Init")
                    .Add(delegate()
            {
                main = this.Instantiate<Main>();
                this.Instantiate<Background>();
                this.Instantiate<Header>(global::ZennoVik.Component.Anchor.Side.TopCenter);
                this.Instantiate<ButtonClose>(global::ZennoVik.Component.Anchor.Side.TopRight);
            }).Wait(0.5f).Add(delegate()
            {
                MoveToY(0, 0.5f);
            }).Wait(1f).Add(delegate()
            {
                main.Show();
            }).Run();

        }

    }
}
