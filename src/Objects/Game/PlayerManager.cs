/*
 * Holds the two player slots in a process-wide singleton and forwards per-frame activity, manager
 * registration and rumble resets to both of them. It reports a player whose home planet has no
 * health left. It also moves single-player progress (level, ten per-level top times and names, and
 * the awardment mask) between slot 0 and an XML stream.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics.Model;
using ZenriTec.Objects.Base;
using System.Xml.Serialization;
using ZenriTec.Storage;
using ZenriTec.Awardments;

namespace ZenriTec.Objects.Game
{
	public sealed class PlayerManager
	{
		private static readonly PlayerManager mInstance = new PlayerManager();
		public static PlayerManager Instance
		{
			get
			{
				return mInstance;
			}
		}
		/// <summary>
		/// Slot 0 and slot 1; Activity, ResetRumbleControllers, AddToManagers and
		/// checkWinConditions call into each slot, so both must be filled first.
		/// </summary>
		private Player[] mPlayers = new Player[2] { null, null };
        private readonly XmlSerializer mSerializer = new XmlSerializer(typeof(SpSaveData));
		private PlayerManager()
	     {
		}


		public void Activity()
		{
			foreach (Player p in mPlayers)
			{
				p.Activity();
			}
		}

		public void ResetRumbleControllers()
		{
			foreach (Player p in mPlayers)
			{
				p.ResetRumbleController();
			}
		}

		/// <summary>
		/// Returns the first player, slot 0 before slot 1, whose home planet health is at or below
		/// zero, or null if neither is.
		/// </summary>
		public Player checkWinConditions()
		{
			for(int i = 0; i < 2; i++)
			{
				if (mPlayers[i].HomePlanet.HealthBar.Current <= 0)
				{
					return mPlayers[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Slots outside 0 and 1 are ignored without error.
		/// </summary>
		public void addPlayer(Player player, int slot)
		{
			if (slot >= 0 && slot < 2)
			{
				mPlayers[slot] = player;
			}
		}

		public void removePlayer(int slot)
		{
			// Rumble is stopped before the slot is emptied, so a removed player's controller does
			// not keep vibrating.
			if (slot >= 0 && slot < 2)
			{
				if(mPlayers[slot] != null)
					mPlayers[slot].ResetRumbleController();
				mPlayers[slot] = null;
			}
		}

		public void AddToManagers(List<Layer> layers)
		{
			foreach (Player p in mPlayers)
			{
				p.AddToManagers(layers);
			}
		}

		/// <summary>
		/// Destroys the players in both slots, passing over an empty one. Slot 1 is kept only when
		/// it holds a human, so a second human stays registered while a non-human opponent is
		/// dropped.
		/// </summary>
		public void cleanUp()
		{
			foreach (Player p in mPlayers)
			{
				if (p != null)
					p.Destroy();
			}

			if (mPlayers[1] != null && mPlayers[1].Type != PlayerType.Human)
				mPlayers[1] = null;
		}

		public void SaveSpData(Stream stream)
		{
			var sd = new SpSaveData();
			PrepareSpSaveData(ref sd);

			// Any exception while serializing is caught and discarded.
			try
			{
				mSerializer.Serialize(stream, sd);
			}
			catch
			{
			}
		}

		public void LoadSpData(Stream stream)
		{
			// Failures while reading or applying the data, including inside SetSpData, are caught
			// and discarded.
			try
			{
				var sd = mSerializer.Deserialize(stream) as SpSaveData;
				SetSpData(sd);

			}
			catch
			{
			}
		}

        /// <summary>
        /// Does nothing when slot 0 is empty; otherwise it copies ten entries per list, so both
        /// sides need at least ten, then applies and refreshes the awardment mask.
        /// </summary>
        public void SetSpData(SpSaveData sd)
        {
            if (mPlayers[0] != null)
            {
                mPlayers[0].SpProgress = sd.Level;
                for (int i = 0; i < 10; i++)
                {
                    mPlayers[0].LevelTopTime[i] = sd.LevelTopTime[i];
                    mPlayers[0].LevelTopPlayer[i] = sd.LevelTopPlayer[i];
                }

                AwardmentManager.Instance.AwardmentMask = sd.AwardmentMask;
                AwardmentManager.Instance.UpdateAwardmentStates();
            }
        }

        /// <summary>
        /// With slot 0 empty, Level is 0 and the top lists in sd are left untouched; the awardment
        /// mask is written in every case.
        /// </summary>
        public void PrepareSpSaveData(ref SpSaveData sd)
        {
            sd.Level = mPlayers[0] != null ? mPlayers[0].SpProgress : 0;
            if (mPlayers[0] != null)
            {
                for (int i = 0; i < 10; i++)
                {
                    sd.LevelTopTime[i] = mPlayers[0].LevelTopTime[i];
                    sd.LevelTopPlayer[i] = mPlayers[0].LevelTopPlayer[i];
                }
            }

            sd.AwardmentMask = AwardmentManager.Instance.AwardmentMask;
        }


		/// <summary>
		/// The setter replaces the whole array, and other members index it at 0 and 1.
		/// </summary>
		public Player[] Players
		{
			get
			{
				return mPlayers;
			}
			set
			{
				mPlayers = value;
			}
		}
	}
}
