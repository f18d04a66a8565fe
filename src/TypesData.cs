/*
 * Serializable save types: food counts, the PoPo item with its timed state, and SaveData with its
 * nested pet stats. SaveData starts a new game with 100 coins, one Bread entry of 5 and all four
 * main pet stats at 100. DataPix clamps those stats to 0 to 100 and turns low stats plus each
 * PoPo's sickPoint into a sickness score.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public struct FoodStored
{
    public string name;
    public int cantidad;

    public FoodStored(string name,int cantidad)
    {
        this.name = name;
        this.cantidad = cantidad;
    }
}

/// <summary>
/// A value type: an element read from a List&lt;PoPo&gt; is a copy, so changes must be stored back
/// into the list to persist.
/// </summary>
[Serializable]
public struct PoPo
{
    [SerializeField]
    private PoPoState _popoState;
    public PoPoState popoState
    {
        get
        {
            return _popoState;
        }
        // Setting the state also resets its timing. Generating sets sickPoint to 0 and a change
        // time 1 to 7 hours from now, and Visualizing1 sets 0 and one hour. Visualizing2 sets 2.5
        // and keeps the previous change time.
        set
        {
            _popoState = value;
            switch (_popoState)
            {
                case PoPoState.Generating:
                    _sickPoint = 0;
                    timeToChange = UnbiasedTime.Instance.Now().AddHours(UnityEngine.Random.Range(1f, 7f));
                    break;
                case PoPoState.Visualizing1:
                    _sickPoint = 0;
                    timeToChange = UnbiasedTime.Instance.Now().AddHours(1);
                    break;
                case PoPoState.Visualizing2:
                    _sickPoint = 2.5f;
                    break;
            }
        }
    }

    [SerializeField]
    private float _sickPoint;
    public float sickPoint
    {
        get
        {
            return _sickPoint;
        }
        set
        {
            _sickPoint = Mathf.Clamp(value, 0.0f, 100.0f);
        }
    }

    public DateTime timeToChange;

    /// <summary>
    /// Goes through the popoState setter so the timer and sickPoint of the starting state are
    /// applied.
    /// </summary>
    public void Init(PoPoState state = PoPoState.Generating)
    {
        this.popoState = state;
    }
}

[Serializable]
public class SaveData
{
    public bool starterPack=true;

    public bool tutorialComplete = false;
    public TutorialState tutorialState;
    public bool soundMuted = false;
    public bool firstSession = true;

    public GameAnalyticsManager.FTUE ftue;

    public DateTime TimeStarterPack;

    public string name = "Unnamed";
    public int eggs = 0;
    public double coins = 100;
    public double gems = 0;
    public string nameObject;
    public string namePreObject;
    public bool sleeping = false;
    public bool isEvolving = false;
    public DateTime LastTimeCheckSick;

    public DataPix dataPix = new DataPix();
    public DateTime TimeEat;
    public DateTime TimeHappy;
    public DateTime TimeHealth;
    public DateTime TimeEnergy;
    public DateTime Gift;
    public DateTime TimeToAutoEvolve;
    public DateTime TimeEvolve;
    public DateTime TimeShop;
    /// <summary>
    /// TimeTips and TimeShopFreeCoin start at the local time of construction, unlike the other
    /// DateTime fields, which start at DateTime.MinValue.
    /// </summary>
    public DateTime TimeTips = DateTime.Now;
    public DateTime TimeShopFreeCoin = DateTime.Now;
    public PaseoGame.PaseoState paseando;
    public DateTime TimePaseoStart;
    public DateTime TimePaseoEnd;

    public List<PixType> petBook = new List<PixType>();
    public List<FoodStored> foodStored = new List<FoodStored>();

    public List<string> shopItems = new List<string>();
    public List<string> furnitureUnLocked = new List<string>();
    public List<RoomStored> rooms = new List<RoomStored>();

    public bool firstMedicine = true;

    public SaveData()
    {
        foodStored.Add(new FoodStored("Bread", 5));

        coins = 100;
        gems = 0;
    }

	[Serializable]
	public class DataPix
	{
		/// <summary>
		/// hungry, happy, heart and energy clamp writes to 0 to 100 through their setters;
		/// pixPoint, sick and the food counts store values as given.
		/// </summary>
		[SerializeField]
		private float _hungry;
		public float hungry
		{
			get
			{
				return _hungry;
			}
			set
			{
				_hungry = Mathf.Clamp(value, 0.0f, 100.0f);
			}
		}
		[SerializeField]
		private float _happy;
		public float happy
		{
			get
			{
				return _happy;
			}
			set
			{
				_happy = Mathf.Clamp(value, 0.0f, 100.0f);
			}
		}

		[SerializeField]
		private float _heart;
		public float heart
		{
			get
			{
				return _heart;
			}
			set
			{
				_heart = Mathf.Clamp(value, 0.0f, 100.0f);
			}
		}

		[SerializeField]
		private float _energy;
		public float energy
		{
			get
			{
				return _energy;
			}
			set
			{
				_energy = Mathf.Clamp(value, 0.0f, 100.0f);
			}
		}

		[SerializeField]
		private float _pixPoint;
		public float pixPoint
		{
			get
			{
				return _pixPoint;
			}
			set
			{
				_pixPoint = value;
			}
		}

		[SerializeField]
		private bool _sick;
		public bool sick
		{
			get
			{
				return _sick;
			}
			set
			{
				_sick = value;
			}
		}

		public List<PoPo> popos;
		[SerializeField]
		private int _foodQ1;
		public int foodQ1
		{
			get
			{
				return _foodQ1;
			}
			set
			{
				_foodQ1 = value;
			} 
		}
		[SerializeField]
		private int _foodQ2;
		public int foodQ2
		{
			get
			{
				return _foodQ2;
			}
			set
			{
				_foodQ2 = value;
			}
		}

		[SerializeField]
		private int _foodQ3;
		public int foodQ3
		{
			get
			{
				return _foodQ3;
			}
			set
			{
				_foodQ3 = value;
			} 
		}

		public DataPix()
		{
			this._hungry = 100;
			this._happy = 100;
			this._heart = 100;
			this._energy = 100;
			this._pixPoint = 0;
			this._sick = false;
			this.popos = new List<PoPo>();
		}

		/// <summary>
		/// Adds high (default 5) for each of hungry, happy and energy below 10, and mid (default
		/// 2.5) for each from 10 up to below 40. Overrides come from ManagerShop's MidSick and
		/// HightSick when found, and heart is not counted. Each PoPo's sickPoint is added and the
		/// sum is divided by 6. With the defaults, hungry 5, happy 30, energy 80 and one PoPo at
		/// 2.5 give (5+2.5+0+2.5)/6, about 1.67.
		/// </summary>
		public float GetSickPoint()
		{
			float points = 0;
			List<float> dataPix = new List<float>();
			dataPix.Add(_hungry);
			dataPix.Add(_happy);
			dataPix.Add(_energy);
			float mid = 2.5f;
			float high = 5;
			ScriptableSimpleObject value = Singleton<ManagerShop>.Instance.GetSimpleObject("MidSick");
			if (value != null)
			{
				mid = value.value;
			}
			value = Singleton<ManagerShop>.Instance.GetSimpleObject("HightSick");
			if (value != null)
			{
				high = value.value;
			}

			foreach (var item in dataPix)
			{
				if (item < 10)
				{
					points += high;
				}
				else if (item < 40)
				{
					points += mid;
				}
			}

			foreach (var poppo in popos)
			{
				points += poppo.sickPoint;
			}

			return points / 6;
		}
	}
}
