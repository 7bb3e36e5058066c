namespace _Core {

   // NOTE: order of values -> DO NOT CHANGE WITHOUT CHANGING ARRAYS IN XboxControllerManager.cs!
   public enum XBOX_CONTROLLER_BUTTON {
      XBOX_ANALOG_LEFT,
      XBOX_DPAD,
      XBOX_ANALOG_RIGHT,
      XBOX_BACK,
      XBOX_XBOX,
      XBOX_START,
      XBOX_X,
      XBOX_A,
      XBOX_Y,
      XBOX_B,
      XBOX_BUMPER_RIGHT,
      XBOX_TRIGGER_RIGHT,
      XBOX_TRIGGER_LEFT,
      XBOX_BUMPER_LEFT,

      // keyboard
      KEYBOARD_ENTER,
      KEYBOARD_ESCAPE,

      XBOX_MAX,
   } // end of XBOX_CONTROLLER_BUTTON
} // end of namespace _Core
