/*
 * Plain data holders for animations: an AnimRecord groups timed, named AnimFrames with its finish
 * behaviour and interruptibility flag.
 */
using System.Collections.Generic;



namespace _Core
{
    public class AnimFrame
    {
        public int Time;
        public string Name;
    }

    public class AnimRecordList : List<AnimRecord> { }

    public class AnimRecord
    {
        public AnimOnFinish OnFinish;
        public bool CanBeInterrupted;

        public List<AnimFrame> AnimFrames;
    }
}
