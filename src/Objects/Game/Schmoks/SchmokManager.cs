/*
 * Keeps a changing set of schmoks on screen through one shared instance. Update spawns new ones on
 * a timer and recycles those past their lifetime. addRandomSchmok picks a random sequence length,
 * position, drift, lifetime and type, and evaluateSequence matches a typed sequence against the
 * active schmoks and credits the combo bar. Every schmok comes from SchmokFactory and goes back to
 * it, and UnPause shifts each stored time by the paused span to keep the timers consistent.
 */
namespace ZenriTec.Objects.Game.Schmoks {
    using global::ZenriTec.Objects.Base;
    using global::ZenriTec.Objects.ComboSystem;
    using global::ZenriTec.Objects.Game.FX;
    using FlatRedBall;
    using System.Collections.Generic;
    public sealed class SchmokManager : ISubSystem, IPausable {
        private static readonly SchmokManager mInstance = new SchmokManager();

        private readonly List<Schmok> mActiveSchmoks = new List<Schmok>(32);
        /// <summary>
        /// Collects expired schmoks during one pass so they can be removed after it, because
        /// removing from mActiveSchmoks while enumerating it would throw.
        /// </summary>
        private readonly List<Schmok> mToRemove = new List<Schmok>(32);

        private int mMaxActiveSchmoks = 10;
        private int mMinActiveSchmoks = 2;
        private double mSpawnInterval = 2.0;
        private int mTechPercentage = 20;
        private double mMinLifeTime = 10.0;
        private double mMaxLifeTime = 10.0;
        private int mMinLength = 2;
        private int mMaxLength = 5;
        private float mScale = 0.7f;
        private int mTechPointsMulti = 1;
        /// <summary>
        /// Zero means nothing has spawned yet, which makes the first Update spawn at once.
        /// </summary>
        private double mLastSpawnTime;
        private bool mDimSpawn;

        public static SchmokManager Instance {
            get {
                return mInstance;
            }
        }
        private SchmokManager() { }

        public void Init(string cmName) { }

        //times should be in seconds
        public void Update() {
            // Runs the spawn step on the first call, or once more than mSpawnInterval seconds have
            // passed since the last spawn.
            if(mLastSpawnTime == 0 || TimeManager.CurrentTime - mLastSpawnTime > mSpawnInterval) {
                mLastSpawnTime = TimeManager.CurrentTime;

                // Tops up to the minimum only when max exceeds min, then adds one more if under
                // max. Example: min 2, max 10 and none active give 2, then 1, so 3 in all.
                if(mMaxActiveSchmoks > mMinActiveSchmoks) {
                    while(mActiveSchmoks.Count < mMinActiveSchmoks) {
                        addRandomSchmok();
                    }
                }
                if(mActiveSchmoks.Count < mMaxActiveSchmoks)
                    addRandomSchmok();
            }

            mToRemove.Clear();
            foreach(var schmok in mActiveSchmoks) {
                // Each schmok's age is compared with its own lifetime.
                if(TimeManager.CurrentTime - schmok.BirthTime > schmok.LifeTime) {
                    mToRemove.Add(schmok);
                }
            }

            foreach(var schmok in mToRemove) {
                mActiveSchmoks.Remove(schmok);
                SchmokFactory.Instance.recycleSchmok(schmok);
            }
        }

        #region public

        public void DimActiveSchmoks(bool dim) {
            // Remembered so that schmoks spawned later get the same dim state.
            mDimSpawn = dim;
            foreach(var schmok in mActiveSchmoks) {
                schmok.Dim(dim);
            }
        }

        public void addRandomSchmok() {
            // Next's upper bound is exclusive, so the +1 makes lengths run from mMinLength to
            // mMaxLength inclusive, 2 to 5 by default.
            var schmok = SchmokFactory.Instance.requestSchmok(FlatRedBallServices.Random.Next(mMinLength, mMaxLength + 1));

            schmok.BirthTime = TimeManager.CurrentTime;
            // Picks a lifetime between min and max; both default to 10, so every lifetime is 10 s
            // until they are changed.
            schmok.LifeTime = mMinLifeTime + FlatRedBallServices.Random.NextDouble() * (mMaxLifeTime - mMinLifeTime);

            // Position falls within x -10..10 and y -7.5..7.5, with drift of -1..1 units per
            // second on each axis.
            schmok.X = (float)FlatRedBallServices.Random.NextDouble() * 20f - 10f;
            schmok.Y = (float)FlatRedBallServices.Random.NextDouble() * 15f - 7.5f;

            schmok.XVelocity = (float)FlatRedBallServices.Random.NextDouble() * 2f - 1f;
            schmok.YVelocity = (float)FlatRedBallServices.Random.NextDouble() * 2f - 1f;
            schmok.setScale(mScale);

            schmok.Dim(mDimSpawn);
            // Next(1, 101) yields 1 to 100; with 20 percent, values 81 to 100 pass, which is 20 of
            // the 100.
            if(FlatRedBallServices.Random.Next(1, 101) > 100 - mTechPercentage) {
                schmok.setType(SchmokType.Tech, mTechPointsMulti);
            } else {
                // Energy is ten per sequence character, 30 for length 3; this reads the sequence
                // already set by requestSchmok.
                schmok.setType(SchmokType.Energy, schmok.Sequence.Length * 10);
            }

            schmok.AddToManagers();
            mActiveSchmoks.Add(schmok);
        }

        /// <summary>
        /// Acts on the first active schmok whose sequence equals the input and returns true, or
        /// returns false if none match. Energy schmoks feed the energy bar. Tech schmoks add
        /// points, and when the clamped total reaches Max the bar levels up; below the top level it
        /// is then emptied by subtracting Max, which Update clamps to 0.
        /// </summary>
        public bool evaluateSequence(string sequence, ComboBar comboBar) {
            foreach(var schmok in mActiveSchmoks) {
                if(schmok.Sequence == sequence) {
                    if(schmok.Type == SchmokType.Energy) {
                        comboBar.UpdateEnergyBar(schmok.Energy, true);
                    } else if(schmok.Type == SchmokType.Tech) {
                        if(comboBar.TechBar.Update(schmok.TechPoints) >= comboBar.TechBar.Max) {
                            comboBar.LevelUp();
                            if(comboBar.CurrentTechLevel < comboBar.MaxTechLevel) {
                                comboBar.TechBar.Update(-comboBar.TechBar.Max);
                            }
                        }
                    }
                    FXManager.Instance.AddExplosion(ExplosionType.Stars, schmok.Position);
                    // The removal inside the foreach is followed at once by return, so the
                    // enumerator never moves on.
                    mActiveSchmoks.Remove(schmok);
                    SchmokFactory.Instance.recycleSchmok(schmok);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Recycles all active schmoks and resets the dim state for later spawns.
        /// </summary>
        public void cleanUp() {
            foreach(var schmok in mActiveSchmoks) {
                SchmokFactory.Instance.recycleSchmok(schmok);
            }

            mActiveSchmoks.Clear();
            mDimSpawn = false;
        }
        #endregion
        #region getter setter

        public int MaxActiveSchmoks {
            get {
                return mMaxActiveSchmoks;
            }
            set {
                mMaxActiveSchmoks = value;
            }
        }

        public int MinActiveSchmoks {
            get {
                return mMinActiveSchmoks;
            }
            set {
                mMinActiveSchmoks = value;
            }
        }

        public double SpawnInterval {
            get {
                return mSpawnInterval;
            }
            set {
                mSpawnInterval = value;
            }
        }

        public double MinLifeTime {
            get {
                return mMinLifeTime;
            }
            set {
                mMinLifeTime = value;
            }
        }

        public double MaxLifeTime {
            get {
                return mMaxLifeTime;
            }
            set {
                mMaxLifeTime = value;
            }
        }

        public int MinLength {
            get {
                return mMinLength;
            }
            set {
                mMinLength = value;
            }
        }

        public int MaxLength {
            get {
                return mMaxLength;
            }
            set {
                mMaxLength = value;
            }
        }

        public float Scale {
            get {
                return mScale;
            }
            set {
                mScale = value;
            }
        }

        public int TechPercentage {
            get {
                return mTechPercentage;
            }
            set {
                mTechPercentage = value;
            }
        }

        public int TechPointsMulti {
            get {
                return mTechPointsMulti;
            }
            set {
                mTechPointsMulti = value;
            }
        }

        public bool isPaused {
            get;
            set;
        }

        #endregion
        #region IPausable

        public void Pause() {
            isPaused = true;
        }

        /// <summary>
        /// diff is the paused span, and adding it to the birth times and the last spawn time keeps
        /// paused time out of lifetimes and the spawn interval. Example: a schmok born at 5 s and
        /// paused for 3 s now counts as born at 8 s.
        /// </summary>
        public void UnPause(double diff) {
            isPaused = false;
            foreach(var schmok in mActiveSchmoks) {
                schmok.BirthTime += diff;
            }
            mLastSpawnTime += diff;
        }

        #endregion
    }
}
