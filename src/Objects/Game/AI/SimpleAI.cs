/*
 * Drives a computer opponent: each Activity call checks several timers and, for every enabled
 * behaviour, fires missiles, launches interceptors, raises a home shield, sends fleets under one
 * of three ship strategies, or shields its fleets. Player index 1 is the side it plays, and index
 * 0 is the opponent it targets. Each behaviour stamps its own last-use time from
 * TimeManager.CurrentTime, and a stamp of 0 lets that behaviour fire as soon as it is checked.
 * UnPause adds paused time back to those stamps so cooldowns don't run during a pause. Notify lets
 * other code report when the home shield went down.
 */
using System.Linq;
using ZenriTec.Objects.Base;
using ZenriTec.Objects.Game.Fleets;
using ZenriTec.Objects.Game.Missiles;
using ZenriTec.Objects.Game.Satellites;
using ZenriTec.Screens.Base;
using ZenriTec.Screens.Levels;
using Microsoft.Xna.Framework;
using FlatRedBall;
using System;


namespace ZenriTec.Objects.Game.AI
{
	public class SimpleAI : IAIBehaviour, IPausable
	{
		/// <summary>
		/// Defaults are in seconds, and the chances are out of 100. The constructor overwrites the
		/// rocket, shield and ship intervals; the rest change only through properties.
		/// </summary>
		private double mShootRocketInterval = 10.0;
		private double mMissileShieldCooldown = 15.0;
		private double mShipActionInterval = 20.0;
        private double mQBombInterval = 33.0;
		private int mEnergyPoolMaxSize = 1000;
		private double mEnergyPoolGrowInterval = 1.0;
        private double mInterceptorCooldown = 30.0;
        private int mInterceptorChance = 3;
        private double mFleetShieldsCooldown = 30.0;
        private int mFleetShieldChance = 3;

		private double mLastShot;
		private double mLastShipAction;
        private double mLastFleetSent;
        private double mLastQBomb;
		private int mEnergyPoolGrowthRate;
		private int mEnergyPoolSize;
		private double mMissileShieldWentDown;
        /// <summary>
        /// The QBomb, interceptor and fleet-shield switches start false and are turned on only
        /// through their properties.
        /// </summary>
        private bool mUseQBombs;
        private bool mUseRockets;
        private bool mUseShield;
        private bool mUseShips;
        private bool mUseTorpedo;
		private bool mUseEnergyPool;
		private bool mUseInterceptors;
        private bool mUseFleetShields;
		private ShipStrategy mShipStrategy;

	    private double mLastInterceptorTime;
        private double mLastFleetShieldTime;

        public SimpleAI(bool useRockets,
		                double rocketTime,
		                bool useShield, 
		                double missileShieldCooldown,
		                bool useShips,
		                double shipActionCooldown,
		                bool useTorpedo,
		                ShipStrategy shipStrategy)
		{
			mShootRocketInterval = rocketTime;
			mMissileShieldCooldown = missileShieldCooldown;
			mUseRockets = useRockets;
			mUseShield = useShield;
			mUseShips = useShips;
			mUseTorpedo = useTorpedo;
			mShipStrategy = shipStrategy;

			mShipActionInterval = shipActionCooldown;
			// The rocket and ship timers start at construction, so the first rocket and the first
			// fleet wait a full interval. The other stamps stay at 0 and count as ready at once.
			mLastShipAction = TimeManager.CurrentTime;

			mLastShot = TimeManager.CurrentTime;

			// Registers with the pause manager singleton as an IPausable.
			PauseManager.Instance.AddPausable (this);
		}
		
		#region IAIBehaviour (upcast to IPausable) Members

		public bool isPaused {
			get;
			set;
		}

		public void Pause ()
		{
			isPaused = true;
		}
		
		/// <summary>
		/// diff is the paused duration, and adding it to every stamp makes elapsed-time checks
		/// ignore the pause. For example, with the last shot at 100 and a 5 s pause, the stamp
		/// becomes 105, so a 10 s interval ends at 115 instead of 110.
		/// </summary>
		public void UnPause (double diff)
		{
			isPaused = false;
			mLastShot += diff;
		    mLastQBomb += diff;
			mLastInterceptorTime += diff;
            mLastFleetShieldTime += diff;
			mMissileShieldWentDown += diff;
            mLastFleetSent += diff;
            mLastShipAction += diff;
		}

		public void Notify(AIMessage msg)
		{
			// Only MissileShieldDisabled is handled; every other message is ignored.
			switch(msg)
			{
				case AIMessage.MissileShieldDisabled : handleMissileShieldDisabled();
				break;

			}
		}

		public void Activity ()
		{
			if (mUseRockets) {
				// Counts player 1's energy satellites; each one shortens the rocket interval by 2
				// seconds.
				int energySatelliteCount = 0;
				foreach (var satellite in ((GameScreen)ScreenManager.CurrentScreen).Satellites) {
					if (satellite.Owner == PlayerManager.Instance.Players [1] && satellite.Type == SatelliteType.Energy) {
						++energySatelliteCount;
					}
				}

				var timeDiff = mShootRocketInterval - energySatelliteCount*2;
				// Sets a floor of 2 seconds. With a 10 s interval, 3 satellites give 4 s, and 5 or
				// more give 0 or less, which is clamped to 2 s.
				if (timeDiff < 2.0) {
					timeDiff = 2.0;
				}
				if (mLastShot == 0 || TimeManager.CurrentTime - mLastShot >= timeDiff) {
					var type = MissileType.MiniRocket;
                    if (mUseQBombs)
                    {
                        // A QBomb replaces the rocket whenever its own interval has passed, and it
                        // takes priority over the torpedo roll. Otherwise the torpedo roll applies
                        // only while player 0's home shield is up.
                        if (mLastQBomb == 0 || TimeManager.CurrentTime - mLastQBomb > mQBombInterval)
                        {
                            type = MissileType.QuantumBomb;
                            mLastQBomb = TimeManager.CurrentTime;
                        }
                        else if (mUseTorpedo && PlayerManager.Instance.Players[0].HomePlanet.ShieldActive && FlatRedBallServices.Random.Next(100) < 60)
                        {
                            // 3 in 5 chance of using a torpedo over a miniRocket
                            type = MissileType.EMTorpedo;
                        }
                    }
                    else if (mUseTorpedo && PlayerManager.Instance.Players[0].HomePlanet.ShieldActive && FlatRedBallServices.Random.Next(100) < 60)
                    {
                        // 3 in 5 chance of using a torpedo over a miniRocket
                        type = MissileType.EMTorpedo;
                    }
					// One missile is fired per shot, from player 1's home to player 0's home. The
					// shot time is stamped whatever type was chosen.
					MissileManager.Instance.addMissile(MissileFactory.Instance.requestMissile(
						type, PlayerManager.Instance.Players[1].HomePlanet, PlayerManager.Instance.Players[0].HomePlanet));
					mLastShot = TimeManager.CurrentTime;
				}
			}

            #region Interceptor (both offensive and defensive)

            if (mUseInterceptors)
            {
                // Once the cooldown has passed, each call rolls InterceptorChance out of 100,
                // which is a 3% chance per call with the default. A successful roll launches only
                // if player 0 has an active fleet. The cooldown restarts only on a launch, so a
                // failed roll, or no enemy fleet, retries on the next call.
                if (mLastInterceptorTime == 0 || TimeManager.CurrentTime - mLastInterceptorTime >= mInterceptorCooldown)
                {
                    if (FlatRedBallServices.Random.Next(100) < mInterceptorChance)
                    {
                        foreach (Fleet fleet in FleetManager.Instance.ActiveFleets)
                        {
                            if (fleet.Owner == PlayerManager.Instance.Players[0])
                            {
                                MissileManager.Instance.addMissile(MissileFactory.Instance.requestMissile(
                                    MissileType.Interceptor, PlayerManager.Instance.Players[1].HomePlanet, PlayerManager.Instance.Players[0].HomePlanet));
                                mLastInterceptorTime = TimeManager.CurrentTime;
                                break;
                            }
                        }
                    }
                }
            }

            if (mUseShield)
            {
                evaluateMissileShield();
            }

            if (mUseShips)
            {
                evaluateFleetActions();
            }

            if (mUseFleetShields)
            {
                // Uses the same roll-and-cooldown pattern as interceptors. Shields go up for
                // player 1's fleets only when an interceptor launched by player 0 is in flight.
                if (mLastFleetShieldTime == 0 || TimeManager.CurrentTime - mLastFleetShieldTime >= mFleetShieldsCooldown)
                {
                    if (FlatRedBallServices.Random.Next(100) < mFleetShieldChance)
                    {
                        foreach (Missile missile in MissileManager.Instance.ActiveMissiles)
                        {
                            if (missile.Type == MissileType.Interceptor && missile.Origin.Owner == PlayerManager.Instance.Players[0])
                            {
                                FleetManager.Instance.EnableShields(PlayerManager.Instance.Players[1]);
                                mLastFleetShieldTime = TimeManager.CurrentTime;
                                break;
                            }
                        }
                    }
                }
            }

            #endregion
		}

		/// <summary>
		/// Returns the biggest single ship stack player 0 holds across its home planet, its
		/// satellites and its active fleets. The smart strategy subtracts this from its home ships
		/// to keep a reserve.
		/// </summary>
		public int getLargestEnemyFleet ()
		{
			int largest = PlayerManager.Instance.Players[0].HomePlanet.CurrentShips;
			foreach (Satellite sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites) {
				if (sat.Owner == PlayerManager.Instance.Players[0] && sat.CurrentShipCount > largest) {
					largest = sat.CurrentShipCount;
				}
			}
			foreach (Fleet fleet in FleetManager.Instance.ActiveFleets) {
				if (fleet.Owner == PlayerManager.Instance.Players[0] && fleet.ShipCount > largest) {
					largest = fleet.ShipCount;
				}
			}
			return largest;
		}

		/// <summary>
		/// Empties the AI satellite with the most ships, or else sends up to 10 from home. The
		/// target is a random satellite not owned by the AI, which may be neutral, or the opponent
		/// home if there is none. Nulling source or destination marks the satellite as the end point.
		/// </summary>
		private static void HandleSimpleShipStrategy()
		{
			Homeworld source = PlayerManager.Instance.Players [1].HomePlanet, destination = PlayerManager.Instance.Players [0].HomePlanet;
			var enemySatellites = ((GameScreen)ScreenManager.CurrentScreen).Satellites.Where(sat => sat.Owner != PlayerManager.Instance.Players[1]).ToList();

			Satellite sourceSat = null, destSat = null;
			int shipCount = 10;

			foreach (Satellite sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites) {
				if (sat.Owner == PlayerManager.Instance.Players [1] && sat.CurrentShipCount > 0) {
					if (sourceSat == null || sat.CurrentShipCount > sourceSat.CurrentShipCount) sourceSat = sat;
				}
			}
			if (sourceSat != null) {
				shipCount = sourceSat.CurrentShipCount;
				sourceSat.UpdateShipCount (-sourceSat.CurrentShipCount);
				source = null;
			} else {
				// No AI satellite has ships, so home sends at most 10. With 6 ships at home all 6
				// leave; with 25, 10 leave and 15 stay.
				shipCount = Math.Min (shipCount, source.CurrentShips);
				source.UpdateShipCount (-shipCount);
			}

			//random choice from enemy satellites
			if (enemySatellites.Count > 0) {
				// Next(0, n) returns 0 to n-1, so every non-AI satellite has equal odds of being
				// picked.
				destSat = enemySatellites[FlatRedBallServices.Random.Next(0, enemySatellites.Count)];
				destination = null;
			}

			FleetManager.Instance.AddFleet(FleetFactory.Instance.RequestFleet(source, sourceSat, destination, destSat, shipCount, PlayerManager.Instance.Players [1].FleetBaseSpeed));

		}

		/// <summary>
		/// Sends the biggest available stack at the weakest target it can beat. As a fallback it
		/// sends at any target once twice the ship interval has passed since the last fleet it
		/// sent.
		/// </summary>
		private void HandleSmartShipStrategy()
		{
			Homeworld source = PlayerManager.Instance.Players [1].HomePlanet, destination = PlayerManager.Instance.Players [0].HomePlanet;
			var enemySatellites = ((GameScreen)ScreenManager.CurrentScreen).Satellites.Where(sat => sat.Owner != PlayerManager.Instance.Players[1]).ToList();

			Satellite sourceSat = null, destSat = null;

			//get noof ships
			int shipCount = source.CurrentShips - getLargestEnemyFleet ();
			// By default a satellite is targeted only if it holds fewer ships than player 0's
			// home.
			int comp = destination.CurrentShips;

			//if there are planets other than the starting ones run
			//find noof ships that are on the biggest planets

			foreach (Satellite sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites) {
				// Home offers only its surplus over player 0's biggest stack; for example, 30 at
				// home against a largest of 18 gives 12, and the surplus can be negative. Any AI
				// satellite holding more than the running value becomes the source, and it sends
				// all its ships.
				if (sat.Owner == PlayerManager.Instance.Players [1] && sat.CurrentShipCount > shipCount) {
					shipCount = sat.CurrentShipCount;
					sourceSat = sat;
					source = null;
				}
			}

			//find the planet with the lowest noof ships
			if (enemySatellites.Count > 0) {
				// Once non-AI satellites make up at least half of all satellites (integer
				// division, so 3 of 6 or 2 of 5), the cap is lifted and the weakest of them is
				// always picked.
				if (enemySatellites.Count >= ((GameScreen)ScreenManager.CurrentScreen).Satellites.Count / 2) {
					comp = 999999;
				}
				
				//gets the smallest one
				foreach(var sat in enemySatellites)
				{
					if (sat.CurrentShipCount < comp)
					{
						comp = sat.CurrentShipCount;
						destSat = sat;

						destination = null;
					}
				}

			}
			if (shipCount > 0) {
				// Launches when the stack strictly outnumbers the target, or as the fallback after
				// twice the ship interval without a fleet. mLastFleetSent starts at 0, so the
				// fallback opens as soon as current time passes twice the interval.
				if (shipCount > comp || TimeManager.CurrentTime - mLastFleetSent > mShipActionInterval * 2) {
					if (source != null) { //If homeplanet
						// Home gives up only its surplus, while a satellite source is emptied,
						// which matches shipCount.
						source.UpdateShipCount (-shipCount);
					} else { //if not homeplanet then it is the satellite!
						sourceSat.UpdateShipCount (-sourceSat.CurrentShipCount);
					}
					FleetManager.Instance.AddFleet (FleetFactory.Instance.RequestFleet (source, sourceSat, destination, destSat, shipCount, PlayerManager.Instance.Players [1].FleetBaseSpeed));
					mLastFleetSent = TimeManager.CurrentTime;
				}
			}
		}

		/// <summary>
		/// Attacks the nearest non-AI satellite from the largest stack, but only when that stack
		/// strictly outnumbers the target.
		/// </summary>
		private static void HandleTurtleShipStrategy()
		{
			Homeworld source = PlayerManager.Instance.Players [1].HomePlanet, destination = PlayerManager.Instance.Players [0].HomePlanet;
			var enemySatellites = ((GameScreen)ScreenManager.CurrentScreen).Satellites.Where(sat => sat.Owner != PlayerManager.Instance.Players[1]).ToList();

			Satellite sourceSat = null, destSat = null;
			// Home starts as the source with all its ships. A satellite replaces it only when it
			// holds strictly more, so ties stay at home.
			int shipCount = source.CurrentShips;

			foreach (Satellite sat in ((GameScreen)ScreenManager.CurrentScreen).Satellites) {
				if (sat.Owner == PlayerManager.Instance.Players [1] && sat.CurrentShipCount > shipCount) {
					shipCount = sat.CurrentShipCount;
					sourceSat = sat;
					source = null;
				}
			}

			var minDist = 0.0;
			if (enemySatellites.Count > 0) {
				var first = true;

				foreach(var sat in enemySatellites)
				{
					double diffX, diffY;
					if (source != null) {
						diffX = source.X - sat.X;
						diffY = source.Y - sat.Y;
					} else {
						diffX = sourceSat.X - sat.X;
						diffY = sourceSat.Y - sat.Y;
					}

					if (first) 
					{
						first = false;
						// Measures straight-line distance from the chosen source. The first
						// candidate seeds the minimum, and later ones replace it only when
						// strictly closer, so ties keep the earlier satellite.
						minDist = Math.Sqrt (diffX * diffX + diffY * diffY);
						destSat = sat;
						destination = null;

					} else {
						var compDist = Math.Sqrt (diffX * diffX + diffY * diffY);

						if (compDist < minDist) {
							minDist = compDist;
							destSat = sat;
						}
					}
				}
			}
			if (shipCount > 0) {
				// Skips the launch when the target satellite holds as many ships or more, for
				// example 12 against 12. No such check applies when there is no non-AI satellite
				// and player 0's home is the target.
				if (destSat != null && shipCount <= destSat.CurrentShipCount) {
					return;
				}
				if (source != null) {
					source.UpdateShipCount (-shipCount);
				} else {
					sourceSat.UpdateShipCount (-sourceSat.CurrentShipCount);
				}
				FleetManager.Instance.AddFleet (FleetFactory.Instance.RequestFleet (source, sourceSat, destination, destSat, shipCount, PlayerManager.Instance.Players [1].FleetBaseSpeed));
			}
		}

		#endregion

		#region IEvaluation Members

		private void evaluateFleetActions ()
		{
            // The chosen strategy runs at most once per interval, and the timer resets even when
            // the strategy decides not to launch.
            if (TimeManager.CurrentTime - mLastShipAction > mShipActionInterval) //shipAction should be longer 2 x so launched ships can do something
            {
                switch (mShipStrategy)
                {
                    case ShipStrategy.Simple: HandleSimpleShipStrategy();
                        break;
                    case ShipStrategy.Smart: HandleSmartShipStrategy();
                        break;
                    case ShipStrategy.Turtle: HandleTurtleShipStrategy();
                        break;
                }
                mLastShipAction = TimeManager.CurrentTime;
			}
		}

		private void evaluateMissileShield ()
		{
			//shieldi down for at least cooldown
			//check if any shield is active
			//check if there is a missil or a fleet heading to homeplanet
            Homeworld homePlanet = PlayerManager.Instance.Players[1].HomePlanet;
            // Raises a kinetic shield only when no shield is active, the active type isn't already
            // kinetic, and the cooldown since the last shield-down report has passed.
            if (!homePlanet.ShieldActive && homePlanet.ActiveShieldType != Shields.ShieldType.Kinetic && TimeManager.CurrentTime - mMissileShieldWentDown > mMissileShieldCooldown)
            {
                // The triggers are three or more incoming rockets, two or more incoming QBombs, or
                // a player 0 fleet of 10 or more ships headed at this home.
                if (MissileManager.Instance.GetIncoming(MissileType.MiniRocket, homePlanet) > 2
                    || MissileManager.Instance.GetIncoming(MissileType.QuantumBomb, homePlanet) > 1)
                {
                    homePlanet.enableShield(Shields.ShieldType.Kinetic, 50);
                }
                else
                {
                    foreach (Fleet fleet in FleetManager.Instance.ActiveFleets)
                    {
                        if (fleet.Owner == PlayerManager.Instance.Players[0] && fleet.HwDest == homePlanet && fleet.ShipCount >= 10)
                        {
                            homePlanet.enableShield(Shields.ShieldType.Kinetic, 50);
                            break;
                        }
                    }
                }
            }
		}

		#endregion

		private void handleMissileShieldDisabled ()
		{
		    // Starts the shield cooldown checked in evaluateMissileShield. UnPause shifts this
		    // stamp along with the others.
		    mMissileShieldWentDown = TimeManager.CurrentTime;
		}

		#region Properties
		/// <summary>
		/// These properties expose the tuning values and switches for setup after construction.
		/// Activity reads the fields on every call, so a change takes effect on the next call.
		/// </summary>
		public double ShootRocketInterval {
			get {
				return mShootRocketInterval;
			}
			set {
				mShootRocketInterval = value;
			}
		}
		public double MissileShieldCooldown {
			get {
				return mMissileShieldCooldown;
			}
			set {
				mMissileShieldCooldown = value;
			}
		}

        public double MissileShieldWentDown
        {
			get {
				return mMissileShieldWentDown;
			}
			set {
				mMissileShieldWentDown = value;
			}
		}
		public bool UseShield {
			get {
				return mUseShield;
			}
			set {
				mUseShield = value;
			}
		}
		public bool UseShips {
			get {
				return mUseShips;
			}
			set {
				mUseShips = value;
			}
		}
		public double ShipActionInterval {
			get {
				return mShipActionInterval;
			}
			set {
				mShipActionInterval = value;
			}
		}
		public bool UseTorpedo {
			get {
				return mUseTorpedo;
			}
			set {
				mUseTorpedo = value;
			}
		}
		public bool UseRockets {
			get {
				return mUseRockets;
			}
			set {
				mUseRockets = value;
			}
		}

		public bool UseEnergyPool {
			get {
				return mUseEnergyPool;
			}
			set {
				mUseEnergyPool = value;
			}
		}
		
		public int EnergyPoolMaxSize {
			get {
				return mEnergyPoolMaxSize;
			}
			set {
				mEnergyPoolMaxSize = value;
			}
		}
		public int EnergyPoolGrowthRate {
			get {
				return mEnergyPoolGrowthRate;
			}
			set {
				mEnergyPoolGrowthRate = value;
			}
		}
        public double EnergyPoolGrowInterval
        {

			get {
				return mEnergyPoolGrowInterval;
			}
			set {
				mEnergyPoolGrowInterval = value;
			}
		}
		public int EnergyPoolSize {
			get {
				return mEnergyPoolSize;
			}
			set {
				mEnergyPoolSize = value;
			}
		}

		public ShipStrategy ShipStrategy
        {

			get {
				return mShipStrategy;
			}
			set {
				mShipStrategy = value;
			}
		}

        public bool UseQBombs
        {
            get
            {
                return mUseQBombs;
            }
            set
            {
                mUseQBombs = value;
            }
        }

        public double QBombInterval
        {
            get
            {
                return mQBombInterval;
            }
            set
            {
                mQBombInterval = value;
            }
        }

        public bool UseFleetShields
        {
            get
            {
                return mUseFleetShields;
            }
            set
            {
                mUseFleetShields = value;
            }
        }

        public bool UseInterceptors
        {
            get
            {
                return mUseInterceptors;
            }
            set
            {
                mUseInterceptors = value;
            }
        }

        public double InterceptorCooldown
        {
            get { return mInterceptorCooldown; }
            set { mInterceptorCooldown = value; }
        }

        public double FleetShieldsCooldown
        {
            get { return mFleetShieldsCooldown; }
            set { mFleetShieldsCooldown = value; }
        }

        public int InterceptorChance
        {
            get { return mInterceptorChance; }
            set { mInterceptorChance = value; }
        }

        public int FleetShieldChance
        {
            get { return mFleetShieldChance; }
            set { mFleetShieldChance = value; }
        }

		#endregion
	}
}
