using System;

namespace ZenriTec.Screens.Base
{
    /// <summary>
    /// Runs the current screen once a frame and switches screens, made from their full type names.
    /// </summary>
    public static class ScreenManager
    {
        static Screen mCurrentScreen;
        static bool mFirstTimeCalled;

        public static Screen CurrentScreen
        {
            get { return mCurrentScreen; }
        }

        public static bool WarnIfNotEmptyBetweenScreens { get; set; }

        public static void Start(string screenTypeFullName)
        {
            mCurrentScreen = CreateScreen(screenTypeFullName);
            mCurrentScreen.Initialize();
            mFirstTimeCalled = true;
        }

        public static void Activity()
        {
            if (mCurrentScreen.IsActivityFinished)
            {
                mCurrentScreen.Destroy();
                Start(mCurrentScreen.NextScreen);
            }

            bool firstTimeCalled = mFirstTimeCalled;
            mFirstTimeCalled = false;
            mCurrentScreen.Activity(firstTimeCalled);
        }

        internal static Screen CreateScreen(string screenTypeFullName)
        {
            return (Screen)Activator.CreateInstance(Type.GetType(screenTypeFullName, true));
        }

        /// <summary>
        /// The old screen is destroyed before the loaded one is added, so the SunBurn scene is
        /// cleared before the new screen submits to it.
        /// </summary>
        internal static void MoveToScreen(Screen loadedScreen)
        {
            mCurrentScreen.Destroy();
            loadedScreen.AddToManagers();
            mCurrentScreen = loadedScreen;
            mFirstTimeCalled = true;
        }
    }
}
