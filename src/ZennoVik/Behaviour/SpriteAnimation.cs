/*
 * Cycles a Sprite component through a list of image names at framePerSecond, advancing in
 * FixedUpdate. The list is either passed in or built from every atlas sprite whose name starts
 * with imageNamePrefix, then sorted; while the list is empty and a prefix is set, FixedUpdate
 * retries the build on each step. paused stops the cycle, and a non-looping animation pauses
 * itself on the last frame. Start removes the behaviour when the object has no Sprite.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ZennoVik.Component;

namespace ZennoVik.Behaviour
{
  public class SpriteAnimation: Base
  {
    /// <summary>
    /// Frames per second; 2 gives 0.5 seconds per frame, and 0 makes durationPerItem infinite so
    /// the frame never advances.
    /// </summary>
    public int framePerSecond = DEFAULT_FPS;

    private const int DEFAULT_FPS = 2;

    private string _imageNamePrefix;

    [SerializeField]
    private bool _loop = false;

    private bool paused = false;
    private int currentIndex = 0;

    private List<string> imageNameList = new List<string>();
    private float deltaTime = 0f;  

    #region Properties

    /// <summary>
    /// Setting the prefix rebuilds the list at once when the atlas is available, resetting the
    /// index and timer.
    /// </summary>
    public string imageNamePrefix
    {
      get
      {
        return _imageNamePrefix;
      }

      set
      {
        _imageNamePrefix = value;
        BuildImageList();
      }
    }

    public bool loop
    {
      get
      {
        return _loop;
      }

      set
      {
        _loop = value;
      }
    }

    private float durationPerItem
    {
      get
      {
        return 1.0f/framePerSecond;
      }
    }

    /// <summary>
    /// Looked up with GetComponent on every access.
    /// </summary>
    private ZennoVik.Component.Sprite sprite
    {
      get
      {
        return gameObject.GetComponent<ZennoVik.Component.Sprite>();
      }
    }

    #endregion
    
    #region Static method AddComponentTo()

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string[] imageNameList
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNameList,
        DEFAULT_FPS
      );
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string[] imageNameList,
      int framePerSecond
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNameList,
        framePerSecond,
        true
      );
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string[] imageNameList,
      int framePerSecond,
      bool loop
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNameList,
        framePerSecond,
        loop,
        true
      );
    }

    /// <summary>
    /// Copies the array into a new list, so later changes to the array do not reach the animation.
    /// </summary>
    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string[] imageNameList,
      int framePerSecond,
      bool loop,
      bool autoStart
    )
    {
      var nameList = new List<string>();

      nameList.AddRange(imageNameList);

      return SpriteAnimation.AddComponentTo(
        component,
        nameList,
        framePerSecond,
        loop,
        autoStart
      );
    }


    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      List<string> imageNameList
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNameList,
        DEFAULT_FPS
      );
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      List<string> imageNameList,
      int framePerSecond
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNameList,
        framePerSecond,
        true
      );
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      List<string> imageNameList,
      int framePerSecond,
      bool loop
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNameList,
        framePerSecond,
        loop,
        true
      );
    }

    /// <summary>
    /// Stores the given list instance itself; autoStart false starts paused until StartAnimation.
    /// </summary>
    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      List<string> imageNameList,
      int framePerSecond,
      bool loop,
      bool autoStart
    )
    {
      SpriteAnimation spriteAnimation = component.gameObject.AddComponent<SpriteAnimation>();

      spriteAnimation.component       = component;
      spriteAnimation.imageNameList   = imageNameList;
      spriteAnimation.framePerSecond  = framePerSecond;
      spriteAnimation.loop            = loop;
      spriteAnimation.paused          = !autoStart;
        
      return spriteAnimation;
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string imageNamePrefix
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNamePrefix,
        DEFAULT_FPS
      );
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string imageNamePrefix,
      int framePerSecond
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNamePrefix,
        framePerSecond,
        true
      );
    }

    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string imageNamePrefix,
      int framePerSecond,
      bool loop
    )
    {
      return SpriteAnimation.AddComponentTo(
        component,
        imageNamePrefix,
        framePerSecond,
        loop,
        true
      );
    }

    /// <summary>
    /// The prefix setter runs here, so the list is built immediately if the Sprite's atlas is
    /// ready.
    /// </summary>
    public static SpriteAnimation AddComponentTo(
      ZennoVik.Component.Base component,
      string imageNamePrefix,
      int framePerSecond,
      bool loop,
      bool autoStart
    )
    {
      SpriteAnimation spriteAnimation = component.gameObject.AddComponent<SpriteAnimation>();

      spriteAnimation.component          = component;
      spriteAnimation.imageNamePrefix    = imageNamePrefix;
      spriteAnimation.framePerSecond     = framePerSecond;
      spriteAnimation.loop               = loop;
      spriteAnimation.paused             = !autoStart;
        
      return spriteAnimation;
    }

    #endregion
    
    public void Start()
    {
      if (null == this.sprite)
      {
        UnityEngine.Object.Destroy(this);
      }
    }
    
    /// <summary>
    /// Runs per physics step, where Time.deltaTime returns the fixed step.
    /// </summary>
    public void FixedUpdate()
    {
      if (0 >= imageNameList.Count)
      {
        if (string.IsNullOrEmpty(imageNamePrefix))
        {
          // Do nothing.
          return;
        }
        else
        {
          BuildImageList();
        }

        // Nothing to show until the atlas has matching images.
        if (0 >= imageNameList.Count)
        {
          return;
        }
      }

      // Did the animation paused.
      if (paused)
      {
        return;
      }

      // Non-loop and won't more new frames, then we will paused it.
      if (! loop && (currentIndex + 1) >= imageNameList.Count)
      {
        paused = true;
        return;
      }

      // The timer is reset to zero rather than reduced, so any time beyond durationPerItem is
      // dropped.
      deltaTime += Time.deltaTime;

      // Did it time to next frame?
      if (deltaTime >= durationPerItem)
      {
        deltaTime = 0.0f;
        LoadNextImage();
      }
    }
    
    public void StopAnimation()
    {
      paused = true;
    }
    
    public void StartAnimation()
    {
      paused = false;
    }

    /// <summary>
    /// Increments before loading, so the first advance shows index 1; index 0 is set by this method
    /// only after wrapping in loop mode.
    /// </summary>
    private void LoadNextImage()
    {
      currentIndex++;

      if (currentIndex >= imageNameList.Count)
      {
        currentIndex = 0;
      }

      this.sprite.imageName = imageNameList[currentIndex];
    }
    
    /// <summary>
    /// Keeps the current list when there is no Sprite, inner sprite or atlas.
    /// </summary>
    private void BuildImageList()
    {
      // Unity 3D
      if (null == sprite || null == sprite.sprite || null == sprite.sprite.atlas)
      {
        return;
      }
      
      currentIndex = 0;
      deltaTime    = 0.0f;
      imageNameList  = new List<string>();

      var all = gameObject.GetComponent<ZennoVik.Component.Sprite>().sprite.atlas.GetListOfSprites();

      foreach (string imageName in all)
      {
        // The prefix is inserted into a regular expression anchored at the start, so characters
        // with regex meaning in it are interpreted as such.
        if (Regex.IsMatch(imageName, "^{0}".Sprintf(imageNamePrefix)))
        {
          imageNameList.Add(imageName);
        }
      }

      // Sorting uses string order, e.g. "run_10" comes before "run_2".
      imageNameList.Sort();
    }
  }
}
