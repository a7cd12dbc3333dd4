/*
 * Runs a train of two wagon groups, small and big, that slide along local x and wrap round. Init
 * finds each named child group and splits its children into wagons, those with a BoxCollider, and
 * a coin helper. InitTrain picks how many wagons to show, colours and lines them up, sizes the
 * near-miss trigger and places the groups half a loop apart. Update then moves both groups by
 * speed every frame. Trains of later chunks stay hidden until EnableTrainObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Train : MonoBehaviour
{
	public bool enabledTrain;
	public float speed;

	//the rail runs along local x from -railHalfLength to railHalfLength; past its ends a wagon group wraps round
	private const float railHalfLength = 100f;
	private const float wagonGap = 1f;
	private const float nearMissMargin = 8f;
	private const float nearMissWidth = 7f;
	private const float coinHelperDistance = 3f;
	//like their coins, trains of the chunks after the second one wait for Platform.EnableObjects
	private const int chunksShownAtStart = 2;

	private const int smallGroup = 0;
	private const int bigGroup = 1;
	/// <summary>
	/// The indexes match smallGroup and bigGroup, and each name must be a direct child, since Init
	/// looks them up with transform.Find.
	/// </summary>
	private string[] groupNames = new string[] { "small", "big" };

	/// <summary>
	/// trainType picks a colour modulo this length, so type 5 gets the second colour.
	/// </summary>
	private Color[] trainTypeColors = new Color[] {
		new Color(0.85f, 0.2f, 0.2f, 1f),
		new Color(0.2f, 0.45f, 0.85f, 1f),
		new Color(0.95f, 0.75f, 0.15f, 1f),
		new Color(0.3f, 0.3f, 0.3f, 1f),
	};

	private Transform[] groups;
	private BoxCollider[] groupTriggers;
	private Transform[][] wagons;
	private Transform[] coinHelpers;
	private int[] shownWagons;
	private float[] groupPos;
	private float loopHalfLength;
	private bool initialized;

	private void Awake()
	{
		// InitTrain can be called before Awake has run, so both paths check this flag.
		if(!initialized)
		{
			Init();
		}
	}

	private void Init()
	{
		initialized = true;
		groups = new Transform[groupNames.Length];
		groupTriggers = new BoxCollider[groupNames.Length];
		wagons = new Transform[groupNames.Length][];
		coinHelpers = new Transform[groupNames.Length];
		shownWagons = new int[groupNames.Length];
		groupPos = new float[groupNames.Length];

		for(int g = 0; g < groupNames.Length; g++)
		{
			Transform group = transform.Find(groupNames[g]);
			groups[g] = group;
			groupTriggers[g] = group.GetComponent<BoxCollider>();

			List<Transform> groupWagons = new List<Transform>();
			for(int i = 0, length = group.childCount; i < length; i++)
			{
				Transform child = group.GetChild(i);
				// A child with a BoxCollider counts as a wagon; a child without one becomes the
				// coin helper, and the last such child wins.
				if(child.GetComponent<BoxCollider>() != null)
				{
					groupWagons.Add(child);
				}
				else
				{
					coinHelpers[g] = child;
				}
			}
			wagons[g] = groupWagons.ToArray();
		}
	}

	public void InitTrain(int chunkID, float speed, float smallWagonsFillAmount, float bigWagonsFillAmount, int trainType)
	{
		if(!initialized)
		{
			Init();
		}

		shownWagons[smallGroup] = WagonsToShow(smallWagonsFillAmount, wagons[smallGroup].Length);
		shownWagons[bigGroup] = WagonsToShow(bigWagonsFillAmount, wagons[bigGroup].Length);
		// The train runs only with nonzero speed, a non-negative type and at least one wagon
		// shown; otherwise the counts and the speed are zeroed.
		enabledTrain = speed != 0 && trainType >= 0 && shownWagons[smallGroup] + shownWagons[bigGroup] > 0;
		if(!enabledTrain)
		{
			shownWagons[smallGroup] = 0;
			shownWagons[bigGroup] = 0;
			speed = 0;
		}
		this.speed = speed;

		float longestHalfExtent = 0;
		for(int g = 0; g < groups.Length; g++)
		{
			// A hidden group returns 0 and gets the margin added, but the shownWagons check keeps
			// it out of the loop size.
			float halfExtent = LayOutGroup(g, trainType) * 0.5f + nearMissMargin;
			if(shownWagons[g] > 0 && halfExtent > longestHalfExtent)
			{
				longestHalfExtent = halfExtent;
			}
		}

		//both groups share one loop, half a loop apart: each one leaves the rail before it wraps and they never meet
		loopHalfLength = railHalfLength + longestHalfExtent;
		if(enabledTrain)
		{
			groupPos[smallGroup] = Random.Range(-loopHalfLength, loopHalfLength);
			// Example: with loopHalfLength 120, small at -50 puts big at 70; small at 80 gives
			// 200, which wraps to -40.
			groupPos[bigGroup] = Wrap(groupPos[smallGroup] + loopHalfLength);
			PlaceGroups();
		}

		// Only chunks 0 and 1 start active.
		gameObject.SetActive(enabledTrain && chunkID < chunksShownAtStart);
	}

	private int WagonsToShow(float fillAmount, int wagonsCount)
	{
		if(fillAmount <= 0 || wagonsCount == 0)
		{
			return 0;
		}
		// Rounds to the nearest count but shows at least one wagon for any positive fill. With 4
		// wagons, 0.1 gives 0.4, which rounds to 0 and is raised to 1, while 0.6 gives 2.4, which
		// rounds to 2.
		return Mathf.Clamp(Mathf.RoundToInt(fillAmount * wagonsCount), 1, wagonsCount);
	}

	//lines the shown wagons up round the group's centre, sizes the near miss trigger and puts the coin helper before the train; returns the wagons' length
	private float LayOutGroup(int g, int trainType)
	{
		Transform[] groupWagons = wagons[g];
		int shown = shownWagons[g];
		groups[g].gameObject.SetActive(shown > 0);
		if(shown == 0)
		{
			return 0;
		}

		BoxCollider wagonBox = groupWagons[0].GetComponent<BoxCollider>();
		// The length comes from the first wagon's collider and scale, so every wagon in the group
		// is spaced as if it had that length.
		float wagonLength = wagonBox.size.x * groupWagons[0].localScale.x;
		float pitch = wagonLength + wagonGap;
		// Example: 3 wagons of length 4 give a pitch of 5 and a length of 14, with centres at -5,
		// 0 and 5.
		float length = shown * pitch - wagonGap;

		for(int i = 0; i < groupWagons.Length; i++)
		{
			bool show = i < shown;
			groupWagons[i].gameObject.SetActive(show);
			if(show)
			{
				Vector3 pos = groupWagons[i].localPosition;
				pos.x = -0.5f * length + 0.5f * wagonLength + i * pitch;
				groupWagons[i].localPosition = pos;

				Renderer rend = groupWagons[i].GetComponent<Renderer>();
				if(rend != null)
				{
					// Reading rend.material gives this renderer its own material instance, so the
					// colour does not go to a shared material.
					rend.material.color = trainTypeColors[trainType % trainTypeColors.Length];
				}
			}
		}

		if(groupTriggers[g] != null)
		{
			groupTriggers[g].isTrigger = true;
			groupTriggers[g].center = new Vector3(0, wagonBox.center.y, 0);
			// The trigger covers the wagons plus nearMissMargin at each end, and nearMissWidth
			// across.
			groupTriggers[g].size = new Vector3(length + 2 * nearMissMargin, wagonBox.size.y, nearMissWidth);
		}

		if(coinHelpers[g] != null)
		{
			Vector3 pos = coinHelpers[g].localPosition;
			// The helper sits coinHelperDistance past the group's end on the side it travels
			// towards. This speed is the field, which InitTrain sets before calling this method.
			pos.x = (speed < 0 ? -1 : 1) * (0.5f * length + coinHelperDistance);
			coinHelpers[g].localPosition = pos;
		}

		return length;
	}

	private float Wrap(float x)
	{
		// Before InitTrain sets the loop, positions pass through unchanged.
		if(loopHalfLength <= 0)
		{
			return x;
		}
		float loopLength = 2 * loopHalfLength;
		// The range is half-open, [-loopHalfLength, loopHalfLength), and the loops also handle
		// steps longer than a whole loop.
		while(x >= loopHalfLength)
		{
			x -= loopLength;
		}
		while(x < -loopHalfLength)
		{
			x += loopLength;
		}
		return x;
	}

	private void PlaceGroups()
	{
		for(int g = 0; g < groups.Length; g++)
		{
			// Hidden groups keep their last position.
			if(shownWagons[g] > 0)
			{
				Vector3 pos = groups[g].localPosition;
				pos.x = groupPos[g];
				groups[g].localPosition = pos;
			}
		}
	}

	private void Update()
	{
		if(!enabledTrain)
		{
			return;
		}
		// Time.deltaTime is scaled, so the train stops while the time scale is zero; negative
		// speed moves towards -x.
		float step = speed * Time.deltaTime;
		for(int g = 0; g < groups.Length; g++)
		{
			groupPos[g] = Wrap(groupPos[g] + step);
		}
		PlaceGroups();
	}

	public int GetTrainsLength()
	{
		if(!initialized || !enabledTrain)
		{
			return 0;
		}
		// This is a count of shown wagons, not a length in units.
		return shownWagons[smallGroup] + shownWagons[bigGroup];
	}

	public void EnableTrainObject()
	{
		gameObject.SetActive(enabledTrain);
	}

	public void DisableTrainObject()
	{
		gameObject.SetActive(false);
	}

	public Transform GetCoinPosHelperA()
	{
		return GetCoinPosHelper(smallGroup);
	}

	public Transform GetCoinPosHelperB()
	{
		return GetCoinPosHelper(bigGroup);
	}

	private Transform GetCoinPosHelper(int g)
	{
		if(!initialized || !enabledTrain || shownWagons[g] == 0)
		{
			return null;
		}
		return coinHelpers[g];
	}
}
