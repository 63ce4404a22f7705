/*
 * Keeps the game's fixed set of awardments in one shared instance, keyed by AwardmentId. It tracks
 * which are earned with an integer mask, testing and setting each awardment by ANDing or ORing its
 * AwardmentId value cast to int. Init must run first: it fills the dictionary and creates the
 * popup that ShowPopup and Activity use. Unlock sets both the awardment's flag and its mask bit,
 * can show the popup, and then calls StorageManager to save. UpdateAwardmentStates copies the
 * other way, from a mask assigned through AwardmentMask to the flags. QueueAward holds one pending
 * award until HandleAwardQueue unlocks it with a layer supplied by the caller.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ZenriTec.Awardments;
using ZenriTec.Config;
using ZenriTec.Storage;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using ZenriTec.Sounds;

namespace ZenriTec.Awardments
{
    public sealed class AwardmentManager
    {
        /// <summary>
        /// Created eagerly when the class is first used; the private constructor keeps this the
        /// only instance.
        /// </summary>
        private static readonly AwardmentManager mInstance = new AwardmentManager();

        /// <summary>
        /// Filled by InitializeAwardments. Every lookup first checks ContainsKey, so ids missing
        /// from it are skipped by Unlock and QueueAward, and checkAward reports them as earned.
        /// </summary>
        readonly Dictionary<AwardmentId, Awardment> mAwardments = new Dictionary<AwardmentId, Awardment>();

        string mCmName;

        /// <summary>
        /// The mask is the saved form of progress. Unlock ORs bits in, and checkAward and
        /// QueueAward read them, but Unlock is the only code here that sets them.
        /// </summary>
        int mAwardmentMask;

        /// <summary>
        /// Null until Init runs, so Activity, and Unlock with an animation, need Init to have been
        /// called first.
        /// </summary>
        AwardmentPopup mPopup;

        /// <summary>
        /// There is a single slot, so a second QueueAward before HandleAwardQueue replaces the
        /// first pending id.
        /// </summary>
        bool mAwardQueued;

        AwardmentId mQueuedAward;

        public static AwardmentManager Instance
        {
            get { return mInstance; }
        }

        public int AwardmentMask
        {
            get { return mAwardmentMask; }
            // Setting the mask does not touch the Unlocked flags; call UpdateAwardmentStates
            // afterwards to bring them in line.
            set { mAwardmentMask = value; }
        }

        public Dictionary<AwardmentId, Awardment> Awardments
        {
            get { return mAwardments; }
        }

        private AwardmentManager()
        {
        }

        public void Init(string cmName)
        {
            mCmName = cmName;
            InitializeAwardments();
            mPopup = new AwardmentPopup(mCmName)
            {
                Y = -7.0f
            };
        }

        void InitializeAwardments()
        {
            // Clearing first lets Init run again, because Add would throw on a key that is already
            // present.
            this.Awardments.Clear();

            // Each entry is keyed by the same id that is passed to its constructor. Several
            // entries share one pair of locked and unlocked pictures.
            this.Awardments.Add(AwardmentId.ApprenticeCollector, new Awardment(AwardmentId.ApprenticeCollector, "Apprentice Collector", "Collect 50 sequences in one match", "", "Content\\sprite\\award1_locked", "Content\\sprite\\award1_unlocked", false));
            this.Awardments.Add(AwardmentId.AdvancedCollector, new Awardment(AwardmentId.AdvancedCollector, "Advanced Collector", "Collect 100 sequences in one match", "", "Content\\sprite\\award1_locked", "Content\\sprite\\award1_unlocked", false));
            this.Awardments.Add(AwardmentId.MasterCollector, new Awardment(AwardmentId.MasterCollector, "Master Collector", "Collect 250 sequences in one match", "", "Content\\sprite\\award1_locked", "Content\\sprite\\award1_unlocked", false));
            this.Awardments.Add(AwardmentId.Domination, new Awardment(AwardmentId.Domination, "Destroyer of worlds", "Beat the campaign", "", "Content\\sprite\\award3_locked", "Content\\sprite\\award3_unlocked", false));
            this.Awardments.Add(AwardmentId.TotalDomination, new Awardment(AwardmentId.TotalDomination, "Total Domination", "Beat the campaign in under 50 m", "", "Content\\sprite\\award3_locked", "Content\\sprite\\award3_unlocked", false));
            this.Awardments.Add(AwardmentId.RearAdmiral, new Awardment(AwardmentId.RearAdmiral, "Rear Admiral", "Produce 1000 ships in one match", "", "Content\\sprite\\award4_locked", "Content\\sprite\\award4_unlocked", false));
            this.Awardments.Add(AwardmentId.UMadBro, new Awardment(AwardmentId.UMadBro, "Umad bro ?", "Intercept 10 fleets in one match", "", "Content\\sprite\\award4_locked", "Content\\sprite\\award4_unlocked", false));
            this.Awardments.Add(AwardmentId.Oversupply, new Awardment(AwardmentId.Oversupply, "Oversupply", "Beat \"The divide\" owning all satellites", "", "Content\\sprite\\award3_locked", "Content\\sprite\\award3_unlocked", false));
            this.Awardments.Add(AwardmentId.Medic, new Awardment(AwardmentId.Medic, "Medic !!!!", "Regain full health after taking damage", "", "Content\\sprite\\award2_locked", "Content\\sprite\\award2_unlocked", false));
            this.Awardments.Add(AwardmentId.Orly, new Awardment(AwardmentId.Orly, "orly ?", "beat \"Lost\" without hitting any waves", "", "Content\\sprite\\award3_locked", "Content\\sprite\\award3_unlocked", false));
        }

        /// <summary>
        /// Only ever sets flags to true, so a bit cleared in the mask leaves an awardment that was
        /// already unlocked still unlocked. Each bit is the AwardmentId value that Unlock ORs into
        /// the mask.
        /// </summary>
        public void UpdateAwardmentStates()
        {
            if ((mAwardmentMask & (int)AwardmentId.ApprenticeCollector) != 0 && this.Awardments.ContainsKey(AwardmentId.ApprenticeCollector))
            {
                this.Awardments[AwardmentId.ApprenticeCollector].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.AdvancedCollector) != 0 && this.Awardments.ContainsKey(AwardmentId.AdvancedCollector))
            {
                this.Awardments[AwardmentId.AdvancedCollector].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.MasterCollector) != 0 && this.Awardments.ContainsKey(AwardmentId.MasterCollector))
            {
                this.Awardments[AwardmentId.MasterCollector].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Domination) != 0 && this.Awardments.ContainsKey(AwardmentId.Domination))
            {
                this.Awardments[AwardmentId.Domination].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.TotalDomination) != 0 && this.Awardments.ContainsKey(AwardmentId.TotalDomination))
            {
                this.Awardments[AwardmentId.TotalDomination].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.RearAdmiral) != 0 && this.Awardments.ContainsKey(AwardmentId.RearAdmiral))
            {
                this.Awardments[AwardmentId.RearAdmiral].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.UMadBro) != 0 && this.Awardments.ContainsKey(AwardmentId.UMadBro))
            {
                this.Awardments[AwardmentId.UMadBro].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Oversupply) != 0 && this.Awardments.ContainsKey(AwardmentId.Oversupply))
            {
                this.Awardments[AwardmentId.Oversupply].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Medic) != 0 && this.Awardments.ContainsKey(AwardmentId.Medic))
            {
                this.Awardments[AwardmentId.Medic].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Orly) != 0 && this.Awardments.ContainsKey(AwardmentId.Orly))
            {
                this.Awardments[AwardmentId.Orly].Unlocked = true;
            }
        }

        public void Unlock(AwardmentId id, bool showAnimation, Layer layer)
        {
            // Returns without doing anything when the mask bit is already set or the id is
            // unknown. Example: the first Unlock(Medic) sets the flag, ORs the Medic bit and saves
            // once; a second call stops here, so there is no second save.
            if ((mAwardmentMask & (int)id) == 0 && this.Awardments.ContainsKey(id))
            {
                Awardment award = this.Awardments[id];

                if (!award.Unlocked)
                {
                    award.Unlocked = true;
                    mAwardmentMask |= (int)id;

                    // The popup needs both the flag and a non-null layer. Without them the award
                    // is still recorded and saved silently.
                    if (showAnimation && layer != null)
                    {
                        ShowPopup(id, layer);
                    }

                    // The save runs on every new unlock, whether or not the popup is shown.
                    StorageManager.Instance.SaveSpData();
                }
            }
        }

        void ShowPopup(AwardmentId id, Layer layer)
        {
            // While a popup is already visible, a newly unlocked award gets no sound and no popup,
            // but it stays unlocked.
            if (this.Awardments.ContainsKey(id) && !mPopup.Visible)
            {
                SoundManager.Instance.PlaySoundFx("dingding", true);

                Awardment award = this.Awardments[id];
                mPopup.AddToManagers(award.Title, award.Description, award.UnlockedPicture, layer);
            }
        }

        public void Activity()
        {
            // The caller must call this every frame for the popup to advance; it does nothing
            // while the popup is hidden.
            if (mPopup.Visible)
            {
                mPopup.Activity();
            }
        }

        public void QueueAward(AwardmentId id)
        {
            // Awards that are already in the mask or are unknown are not queued at all.
            if ((mAwardmentMask & (int)id) == 0 && this.Awardments.ContainsKey(id))
            {
                mAwardQueued = true;
                mQueuedAward = id;
            }
        }

        public void HandleAwardQueue(bool showAnimation, Layer layer)
        {
            if (mAwardQueued)
            {
                // The flag is cleared before Unlock runs, so each queued award is handled at most
                // once.
                mAwardQueued = false;

                Unlock(mQueuedAward, showAnimation, layer);

                // Earning TotalDomination also grants Domination, with no popup because the layer
                // is null. That Unlock saves a second time when Domination was still locked.
                if (mQueuedAward == AwardmentId.TotalDomination)
                {
                    Unlock(AwardmentId.Domination, showAnimation: false, layer: null);
                }

                // Resetting the slot to None keeps a stale id from lingering after the queue is
                // handled.
                mQueuedAward = AwardmentId.None;
            }
        }

        public bool checkAward(AwardmentId id)
        {
            // Returns false only for a known awardment whose bit is clear. Example: an id that has
            // no entry in the dictionary returns true, the same as an earned one.
            return !(this.Awardments.ContainsKey(id)) || ((mAwardmentMask & (int)id) != 0);
        }

    }
}
