using System.Collections;

namespace _Core {
    /// <summary>
    /// A description of the logical state of a game-play object - this object 
    /// is being used in the code and not in any editing mode.
    /// </summary>
    public class ObjectState
    {
        private enum State {
            Update = 0,
            Render,
            Active,
            VisibleToGame,
            UnInitialised,
            Max
        };

        private BitArray state = new BitArray((int)State.Max, true);
        public  bool canUpdate() {return state[(int)(State.Update)];}
        public  bool canDraw() {return state[(int) State.Render];}
        public  bool isVisibleToGame() {return state[(int) State.VisibleToGame];}
        public  bool deleteMe() {return !state[(int) State.Active];}
        public  bool initialised() { return !state[(int) State.UnInitialised]; }

        public  void canUpdate(bool f)        { state[(int) State.Update] = f;}
        public  void canDraw(bool f)        { state[(int) State.Render] = f;}
        public  void isVisibleToGame(bool f) {state[(int)State.VisibleToGame] = f;}
        public  void deleteMe(bool f)        {state[(int) State.Active] = !f;}
        public void initialise() {state[(int)State.UnInitialised] = false;}
    }
}
