using System.Collections.Generic;
using System.Threading;

using ZenriTec.Objects.Base;

using FlatRedBall.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;

namespace ZenriTec.Screens.Base
{
    /// <summary>
    /// Indices into a screen's Layers for the windows that take the whole list.
    /// </summary>
    public enum DefaultLayers
    {
        UI = 2,
        UITop = 3
    }

    /// <summary>
    /// Base of every screen. A screen ends either by setting IsActivityFinished and NextScreen, so
    /// the ScreenManager builds the next one through Initialize(), or by StartAsyncLoad, which
    /// builds the next one through Initialize(false) on another thread, and MoveToScreen once
    /// AsyncLoadingState is Done.
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// Guards AsyncLoadingState, which the loading thread sets.
        /// </summary>
        protected static object mLocker = new object();

        protected Scene mLightRig;
        protected SceneEnvironment mEnvironment;
        protected Dictionary<string, ISubSystem> mSubSystems = new Dictionary<string, ISubSystem>();

        readonly string mContentManagerName;
        readonly List<Layer> mLayers = new List<Layer>();
        AsyncLoadingState mAsyncLoadingState = AsyncLoadingState.NotStarted;
        Screen mLoadedScreen;

        public Screen(string contentManagerName)
        {
            mContentManagerName = contentManagerName;
        }

        public string ContentManagerName
        {
            get { return mContentManagerName; }
        }

        public List<Layer> Layers
        {
            get { return mLayers; }
        }

        public bool IsActivityFinished { get; set; }

        /// <summary>
        /// Full type name of the screen that follows when IsActivityFinished is set.
        /// </summary>
        public string NextScreen { get; set; }

        public AsyncLoadingState AsyncLoadingState
        {
            get { return mAsyncLoadingState; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Initialize(bool addToManagers)
        {
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        public virtual void AddToManagers()
        {
        }

        public virtual void Activity(bool firstTimeCalled)
        {
        }

        /// <summary>
        /// Cleans up the subsystems the screen registered, so no fleet, missile, schmok or
        /// explosion outlives it.
        /// </summary>
        public virtual void Destroy()
        {
            foreach (ISubSystem subSystem in mSubSystems.Values)
            {
                subSystem.cleanUp();
            }
            mSubSystems.Clear();
        }

        public void StartAsyncLoad(string screenTypeFullName)
        {
            lock (mLocker)
            {
                mAsyncLoadingState = AsyncLoadingState.LoadingScreen;
            }
            mLoadedScreen = ScreenManager.CreateScreen(screenTypeFullName);
            new Thread(() =>
                {
                    mLoadedScreen.Initialize(false);
                    lock (mLocker)
                    {
                        mAsyncLoadingState = AsyncLoadingState.Done;
                    }
                }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Switches to the screen that StartAsyncLoad loaded; the name is not used.
        /// </summary>
        public void MoveToScreen(string screenTypeFullName)
        {
            ScreenManager.MoveToScreen(mLoadedScreen);
        }
    }
}
