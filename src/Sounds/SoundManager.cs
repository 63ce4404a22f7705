/*
 * Keeps named sounds from FlatRedBall's AudioManager in two lookups, one for music and one for
 * effects, and plays them by name through one shared instance. Init must run before any playback:
 * it fills both dictionaries and applies the volume levels from ConfigManager, which index a fixed
 * table of steps. StartMusic stops the previous track before choosing a new one. The Update
 * methods reapply the table values whenever the configured levels change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall.Audio;
using ZenriTec.Config;
using FlatRedBall;
using FlatRedBall.IO;
using System.Xml.Serialization;

namespace ZenriTec.Sounds
{
	public sealed class SoundManager
	{
		#region Singleton
		/// <summary>
		/// Singleton instance
		/// </summary>
		public static SoundManager Instance
		{
			get { return mInstance; }
		}
		#endregion

		private FlatRedBall.Audio.Sound mCurrentMusic = null;

		/// <summary>
		/// Volume levels indexed by ConfigManager's MusicVolume and SoundFxVolume. The 11 entries
		/// allow indices 0 to 10, rising from -96 to 6, and any index outside that range throws
		/// IndexOutOfRangeException.
		/// </summary>
		private readonly float[] mVolumeSteps = new float[] {-96f, -40f, -35f, -30f, -20f, -10f, -5f, 0f, 2, 4, 6};
		/// <summary>
		/// Cached sounds keyed by the same name that was passed to AudioManager.GetSound.
		/// </summary>
		private readonly Dictionary<string, Sound> mSoundFx = new Dictionary<string, Sound>();
		private readonly Dictionary<string, Sound> mMusic = new Dictionary<string, Sound>();

		#region Constructor
		/// <summary>
		/// Eagerly created singleton: the static readonly field builds the one instance when the
		/// type initializes, and the private constructor keeps others from being made.
		/// </summary>
		private static readonly SoundManager mInstance = new SoundManager();

		private SoundManager()
		{
		}
		#endregion

		#region Methods
		#region Public
		/// <summary>
		/// Init Sounds
		/// </summary>
		public void Init()
		{
            // Dictionary.Add throws on a duplicate key, so a second call to Init fails on this
            // first music entry.
            mMusic.Add("fail", AudioManager.GetSound("fail"));
            mMusic.Add("aaaargh", AudioManager.GetSound("aaaargh"));
            mMusic.Add("bg", AudioManager.GetSound("bg"));
            mMusic.Add("darkness", AudioManager.GetSound("darkness"));
            mMusic.Add("omgomg", AudioManager.GetSound("omgomg"));
            mMusic.Add("weener", AudioManager.GetSound("weener"));
            mMusic.Add("doomsday", AudioManager.GetSound("doomsday"));
            mMusic.Add("scewerTheTurkey", AudioManager.GetSound("scewerTheTurkey"));
            mMusic.Add("lost", AudioManager.GetSound("lost"));
            mMusic.Add("unlimitedPower", AudioManager.GetSound("unlimitedPower"));
            mMusic.Add("endOfLine", AudioManager.GetSound("endOfLine"));
            mMusic.Add("destruction_imminent", AudioManager.GetSound("destruction_imminent"));
            mMusic.Add("AttackVectorTheta", AudioManager.GetSound("AttackVectorTheta"));
            mMusic.Add("drone", AudioManager.GetSound("drone"));
            mMusic.Add("pwn", AudioManager.GetSound("pwn"));
			
			mSoundFx.Add("launch", AudioManager.GetSound("launch"));
			mSoundFx.Add("exp1", AudioManager.GetSound("exp1"));
			mSoundFx.Add("SFX001", AudioManager.GetSound("SFX001"));
			mSoundFx.Add("SFX033", AudioManager.GetSound("SFX033"));
			mSoundFx.Add("SFX029", AudioManager.GetSound("SFX029"));
			mSoundFx.Add("Smp020", AudioManager.GetSound("Smp020"));
			mSoundFx.Add("SFX047", AudioManager.GetSound("SFX047"));
			mSoundFx.Add("Smp005", AudioManager.GetSound("Smp005"));
			mSoundFx.Add("Smp012", AudioManager.GetSound("Smp012"));
			mSoundFx.Add("combo1", AudioManager.GetSound("combo1"));
			mSoundFx.Add("Smp028", AudioManager.GetSound("Smp028"));
			mSoundFx.Add("combofail1", AudioManager.GetSound("combofail1"));
			mSoundFx.Add("btn1", AudioManager.GetSound("btn1"));
			mSoundFx.Add("one", AudioManager.GetSound("one"));
			mSoundFx.Add("two", AudioManager.GetSound("two"));
			mSoundFx.Add("three", AudioManager.GetSound("three"));
			mSoundFx.Add("Smp027", AudioManager.GetSound("Smp027"));
			mSoundFx.Add("step1", AudioManager.GetSound("step1"));
			mSoundFx.Add("wsh5", AudioManager.GetSound("wsh5"));
			mSoundFx.Add("wsh6", AudioManager.GetSound("wsh6"));
			mSoundFx.Add("beep1", AudioManager.GetSound("beep1"));
			mSoundFx.Add("beep3", AudioManager.GetSound("beep3"));
			mSoundFx.Add("err1", AudioManager.GetSound("err1"));
			mSoundFx.Add("err5", AudioManager.GetSound("err5"));
			mSoundFx.Add("click1", AudioManager.GetSound("click1"));
			mSoundFx.Add("click6", AudioManager.GetSound("click6"));
			mSoundFx.Add("youloose", AudioManager.GetSound("youloose"));
			mSoundFx.Add("looser", AudioManager.GetSound("looser"));
			mSoundFx.Add("winner", AudioManager.GetSound("winner"));
			mSoundFx.Add("swish3", AudioManager.GetSound("swish3"));
			mSoundFx.Add("Zap", AudioManager.GetSound("Zap"));
			mSoundFx.Add("dingding", AudioManager.GetSound("dingding"));
			mSoundFx.Add("wsh2", AudioManager.GetSound("wsh2"));

			foreach (KeyValuePair<string, Sound> pair in mMusic)
			{
				// The configured level picks a step; for example, MusicVolume 7 gives 0 from the
				// table.
				pair.Value.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.MusicVolume];
			}

			foreach (KeyValuePair<string, Sound> pair in mSoundFx)
			{
				pair.Value.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.SoundFxVolume];
			}
		}

		public void StartMusic(string name)
		{
			//stop the current Music first
			StopMusic();

			//start a new music
			if (!string.IsNullOrEmpty(name) && mMusic.ContainsKey(name))
			{
				mCurrentMusic = mMusic[name];
			}
			else if (mMusic.Count > 0)
			{
				// Unknown or empty names pick a random track. Random.Next excludes its upper
				// bound, so with the 15 tracks registered in Init the index ranges from 0 to 12.
				// The last two entries in enumeration order are therefore never chosen.
				mCurrentMusic = mMusic.ElementAt(FlatRedBallServices.Random.Next(0, mMusic.Count - 2)).Value;
			}

			//and play it
			mCurrentMusic.Play();
		}

		public void StopMusic()
		{
			// The reference is cleared only when the track is playing; a track that has already
			// stopped stays in mCurrentMusic.
			if (mCurrentMusic != null && mCurrentMusic.IsPlaying)
			{
				mCurrentMusic.Stop();
				mCurrentMusic = null;
			}
		}

		public void UpdateMusicVolume()
		{
			foreach (KeyValuePair<string, Sound> pair in mMusic)
			{
				pair.Value.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.MusicVolume];
			}

			if (mCurrentMusic != null)
			{
				// mCurrentMusic may have been set through CurrentMusic to a Sound that is not in
				// mMusic, so it is updated separately.
				mCurrentMusic.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.MusicVolume];
			}
		}

		public void UpdateSoundFxVolume()
		{
			//update all known sounds
			foreach (KeyValuePair<string, Sound> pair in mSoundFx)
			{
				pair.Value.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.SoundFxVolume];
			}
		}

		public void UpdateVolumes()
		{
			UpdateMusicVolume();
			UpdateSoundFxVolume();
		}

		/// <summary>
		/// Names not in mSoundFx are ignored in normal mode, and in multi mode a null result from
		/// AudioManager plays nothing.
		/// </summary>
		public void PlaySoundFx(string name, bool multi = false)
		{
			if (multi)
			{
				// Multi mode fetches the sound from AudioManager instead of using the cached
				// entry. It sets the volume here because the Update methods only reach cached
				// entries.
				Sound multiSound = AudioManager.GetSound(name);

				if (multiSound != null)
				{
					multiSound.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.SoundFxVolume];
					multiSound.Play();
				}
			}
			else if (!string.IsNullOrEmpty(name) && mSoundFx.ContainsKey(name))
			{
				//play the sound
				mSoundFx[name].Play();
			}
		}

		/// <summary>
		/// Setting this replaces the tracked music without stopping whatever was playing, so a
		/// later StopMusic acts only on the new value.
		/// </summary>
		public Sound CurrentMusic { get { return mCurrentMusic; } set { mCurrentMusic = value; } }

		#endregion
		#endregion
	}
}
