// Stand-in for SpriteStudio5 Player for Unity's Library_SpriteStudio: the shared types of the
// animation data (play information, per-part colour blend and user data keys, the play-end callback).
// Only the types and members that ZennoVik's Anime and ResourceLoader use.
using UnityEngine;

public static class Library_SpriteStudio
{
    // Called by Script_SpriteStudio_PartsRoot when the last play of an animation ends. Answering
    // false asks the parts root to destroy its own object.
    public delegate bool FunctionCallBackPlayEnd(GameObject ObjectControl);

    // Which vertices a colour blend key covers. ZennoVik sets OVERALL.
    public enum KindColorBound
    {
        OVERALL,
    }

    // The blend of a part colour with its texture. ZennoVik casts its own Anime.ColorBlendMode
    // (None, Mix, Add, Sub, Mutiply) to this by number, so the order must stay.
    public enum KindColorOperation
    {
        NON = 0,
        MIX,
        ADD,
        SUB,
        MUL,
    }

    // One animation of a data set: its name and its frame range within the whole data.
    public class AnimationInformationPlay
    {
        public string Name;
        public int FrameStart;
        public int FrameEnd;
        public int FramePerSecond;
    }

    // The animation data of one part, indexed by absolute frame number.
    public class AnimationData
    {
        public Plain DataPlain = new Plain();
        public KeyFrame.ValueUser.Data[] ArrayDataBodyUser = new KeyFrame.ValueUser.Data[0];

        public class Plain
        {
            // One colour blend key per frame; empty while the part has no colour keys.
            public KeyFrame.ValueColor[] AnimationDataColorBlend { get; set; } = new KeyFrame.ValueColor[0];
        }
    }

    public static class KeyFrame
    {
        // A colour blend key: one colour and one pixel alpha rate for each of the part's four
        // corners and its centre (5 slots). A new key has full alpha, which ZennoVik's SetAlpha
        // multiplies.
        public class ValueColor
        {
            public KindColorBound Bound;
            public KindColorOperation Operation;
            public Color[] VertexColor = new Color[5];
            public float[] RatePixelAlpha = { 1f, 1f, 1f, 1f, 1f };
        }

        public static class ValueUser
        {
            // A user data key on a part: any of a number, a rectangle, a point and a text, each
            // with a flag saying it is present.
            public class Data
            {
                public bool IsNumber;
                public bool IsRectangle;
                public bool IsCoordinate;
                public bool IsText;
                public int NumberInt;
                public Rect Rectangle;
                public Vector2 Coordinate;
                public string Text;
            }
        }
    }
}
