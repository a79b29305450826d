// Stand-in for SpriteStudio5 Player for Unity's Script_SpriteStudio_AnimationReferenced: the animation
// data shared by every copy of one animation prefab. The stand-in has no animation files, so its
// animations are blank: the first time a name is asked for, it gets a blank animation of a fixed
// length, placed after the ones before it in the data's frame numbering.

public class Script_SpriteStudio_AnimationReferenced
{
    // Length of a blank animation: one second at 30 frames per second.
    public const int PlaceholderFrameCount = 30;
    public const int PlaceholderFramePerSecond = 30;

    public Library_SpriteStudio.AnimationInformationPlay[] ListInformationAnimation = new Library_SpriteStudio.AnimationInformationPlay[0];

    internal int IndexOf(string name)
    {
        for (int i = 0; i < ListInformationAnimation.Length; i++)
        {
            if (ListInformationAnimation[i].Name == name)
            {
                return i;
            }
        }

        int frameStart = 0;
        if (0 < ListInformationAnimation.Length)
        {
            frameStart = ListInformationAnimation[ListInformationAnimation.Length - 1].FrameEnd + 1;
        }
        Library_SpriteStudio.AnimationInformationPlay information = new Library_SpriteStudio.AnimationInformationPlay();
        information.Name = name;
        information.FrameStart = frameStart;
        information.FrameEnd = frameStart + PlaceholderFrameCount - 1;
        information.FramePerSecond = PlaceholderFramePerSecond;

        Library_SpriteStudio.AnimationInformationPlay[] list = new Library_SpriteStudio.AnimationInformationPlay[ListInformationAnimation.Length + 1];
        ListInformationAnimation.CopyTo(list, 0);
        list[ListInformationAnimation.Length] = information;
        ListInformationAnimation = list;
        return ListInformationAnimation.Length - 1;
    }
}
