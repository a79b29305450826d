// Stand-in for SpriteStudio5 Player for Unity's Script_SpriteStudio_PartsRoot: the root component of
// an animation object. It plays its animations by frames on the engine's clock (nothing is drawn):
// the current frame, the plays left, pause, and the play-end callback. Its animations come from
// Script_SpriteStudio_AnimationReferenced (blank ones, see there).
using UnityEngine;

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
    public enum PlayStyle
    {
        NO_CHANGE,
    }

    public Script_SpriteStudio_AnimationReferenced SpriteStudioDataReferenced = new Script_SpriteStudio_AnimationReferenced();

    // The materials the parts draw with (none for blank animations).
    public Material[] TableMaterial;

    public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd { get; set; }

    private bool playing;
    private bool paused;
    private int playTimes;
    private int frameNoStart;
    private int frameNoEnd;
    private int frameNoNow;
    private int framePerSecond;
    private float rateSpeed;
    // Seconds played since the first frame of the current play (double, so that a second of
    // frame steps adds up to a whole second).
    private double timeElapsed;

    public Library_SpriteStudio.AnimationInformationPlay[] ListInformationPlay
    {
        get
        {
            return SpriteStudioDataReferenced.ListInformationAnimation;
        }
    }

    // Plays still to run, counting the current one: -1 while looping for ever, 0 once the last
    // play has ended (or before any play).
    public int PlayTimes
    {
        get
        {
            return playTimes;
        }
    }

    // Frame numbers are absolute in the data's numbering (AnimationInformationPlay.FrameStart..End).
    public int FrameNoNow
    {
        get
        {
            return frameNoNow;
        }
    }

    public int FrameNoEnd
    {
        get
        {
            return frameNoEnd;
        }
    }

    public int AnimationGetIndexNo(string name)
    {
        return SpriteStudioDataReferenced.IndexOf(name);
    }

    // Starts animation No. TimesPlay <= 0 loops for ever. FrameInitial -1 starts at the first frame
    // of the range, otherwise that many frames into it. The range is the animation's own, moved by
    // the offsets and kept inside the animation; blank animations have no labels, so LabelStart and
    // LabelEnd always name its first and last frames. The play style is always left unchanged.
    public bool AnimationPlay(int No, int TimesPlay, int FrameInitial, float RateSpeed, PlayStyle KindStylePlay, string LabelStart, int FrameOffsetStart, string LabelEnd, int FrameOffsetEnd)
    {
        if (No < 0 || ListInformationPlay.Length <= No)
        {
            return false;
        }
        Library_SpriteStudio.AnimationInformationPlay information = ListInformationPlay[No];

        frameNoStart = ClampFrame((long)information.FrameStart + FrameOffsetStart, information);
        frameNoEnd = ClampFrame((long)information.FrameEnd + FrameOffsetEnd, information);
        if (frameNoEnd < frameNoStart)
        {
            frameNoEnd = frameNoStart;
        }
        framePerSecond = information.FramePerSecond;
        rateSpeed = RateSpeed;
        playTimes = (0 < TimesPlay) ? TimesPlay : -1;

        int frameInitial = frameNoStart;
        if (0 <= FrameInitial)
        {
            frameInitial = Mathf.Min(frameNoStart + FrameInitial, frameNoEnd);
        }
        frameNoNow = frameInitial;
        timeElapsed = (double)(frameInitial - frameNoStart) / framePerSecond;

        playing = true;
        paused = false;
        return true;
    }

    // Pauses (true) or resumes (false) the animation playing; false if none is playing.
    public bool AnimationPause(bool FlagSwitch)
    {
        if (!playing)
        {
            return false;
        }
        paused = FlagSwitch;
        return true;
    }

    private void Update()
    {
        if (!playing || paused)
        {
            return;
        }

        timeElapsed += Time.deltaTime * rateSpeed;
        int frameCount = frameNoEnd - frameNoStart + 1;
        int frames = (int)(timeElapsed * framePerSecond);
        while (frameCount <= frames)
        {
            if (0 < playTimes)
            {
                playTimes--;
            }
            if (0 == playTimes)
            {
                frameNoNow = frameNoEnd;
                playing = false;
                if (null != FunctionPlayEnd && !FunctionPlayEnd(gameObject))
                {
                    Destroy(gameObject);
                }
                return;
            }
            frames -= frameCount;
            timeElapsed -= (double)frameCount / framePerSecond;
        }
        frameNoNow = frameNoStart + frames;
    }

    private static int ClampFrame(long frame, Library_SpriteStudio.AnimationInformationPlay information)
    {
        if (frame < information.FrameStart)
        {
            return information.FrameStart;
        }
        if (information.FrameEnd < frame)
        {
            return information.FrameEnd;
        }
        return (int)frame;
    }
}
