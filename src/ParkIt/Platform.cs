/*
 * Sets up one randomized platform chunk: rails, trains, the exit road angle and how full the
 * parking is. Initialize must run first. It turns the rail and train counts into active platform
 * pieces, then picks which rail slots get wagons and sets up every train. It then lowers parking
 * fill when trains are heavy and gives the chunk ID to the car organizer. SetAsLastPrefab hides
 * the exit road, which IsLastChunk then reads. DisableObjects and EnableObjects switch the trains
 * on and off together.
 */
using UnityEngine;
using System;

namespace ParkIt
{
    public class Platform : MonoBehaviour
    {
        public MovingParking movingParking;
        public Parking parking;
        public CarOrganizer carOrganizer;
        public Train[] trains1;
        public Transform roadIn, roadOut;
        public GameObject[] platformSizes;
        public GameObject[] rails;
        public Transform carSpawnPoint, cameraTargetPoint, cameraMoveTargetPoint, getOutPoint;
        public Transform[] winCoinPlaces;
        public Szlaban szlaban;
        public PlatformParticles platformParticles;
        public string initializeParameters;

        /// <summary>
        /// Train and parking fill amounts are fractions passed on to InitTrain and InitParking. The
        /// min and max values feed Random.Range.
        /// </summary>
        public void Initialize(int myChunkID, int railsCount, int trainsCount, float minTrainFillAmount, float maxTrainFillAmount, float minTrainSpeed, float maxTrainSpeed, bool enableMovingPlatform, float parkingPlacesFillAmount)
        {
            if (enableMovingPlatform)
            {
                movingParking.Init();
            }

            // Yaw is 180 plus or minus a random 10 to 25 degrees. The sign comes from Range(0, 2)
            // * 2 - 1, which gives -1 or 1, so the result lies in 155–170 or 190–205.
            roadOut.localRotation = Quaternion.Euler(0, 180 + UnityEngine.Random.Range(10f, 25f) * (UnityEngine.Random.Range(0, 2) * 2 - 1), 0);

            // The first size piece always stays on. Each further piece shows only while its index
            // is below railsCount.
            for (int i = 0, length = platformSizes.Length; i < length; i++)
            {
                if (i == 0) { platformSizes[i].SetActive(true); }
                else
                {
                    platformSizes[i].SetActive(i < railsCount);
                }
            }
            for (int i = 0, length = rails.Length; i < length; i++)
            {
                rails[i].SetActive(i < railsCount);
            }

            // Each rail gets one random direction, -1 or 1. Both wagon groups on that rail share
            // it, since it multiplies the speed.
            float[] trainsPower = new float[railsCount];
            for (int i = 0, length = trainsPower.Length; i < length; i++)
            {
                trainsPower[i] = GetRandomOneMinusOne();
            }

            // There are two slots per rail. Slot i holds small wagons on rail i and slot i +
            // railsCount holds big wagons. With 2 rails, slots 0 and 2 belong to rail 0.
            bool[] trainCountOnRails = new bool[railsCount * 2];
            // When every slot is wanted, they are filled in order and no random search is needed.
            if (trainsCount == trainCountOnRails.Length)
            {
                for (int i = 0; i < trainsCount; i++)
                {
                    trainCountOnRails[i] = true;
                }
            }
            else
            {
                for (int i = 0; i < trainsCount; i++)
                {
                    int index = UnityEngine.Random.Range(0, trainCountOnRails.Length);
                    int wd_boundary = 0;
                    // Random index is redrawn until a free slot is found. After 10000 redraws it
                    // logs an error and marks the index it currently holds.
                    while (trainCountOnRails[index])
                    {
                        index = UnityEngine.Random.Range(0, trainCountOnRails.Length);
                        if (wd_boundary++ > 10000)
                        {
                            Debug.LogError("[GalmeLor] wd exp (trainCountOnRails)");
                            break;
                        }
                    }
                    trainCountOnRails[index] = true;
                }
            }

            // With more than three trains, fill ranges shrink. For example, a range of 0.5–0.9
            // becomes 0.165–0.594.
            if (trainsCount > 3)
            {
                minTrainFillAmount *= 0.33f;
                maxTrainFillAmount *= 0.66f;
            }

            for (int i = 0, length = trains1.Length; i < length; i++)
            {
                if (i < railsCount)
                {
                    float smallWagonsFillAmount = 0;
                    if (trainCountOnRails[i])
                    {
                        smallWagonsFillAmount = UnityEngine.Random.Range(minTrainFillAmount, maxTrainFillAmount);
                    }
                    float bigWagonsFillAmount = 0;
                    if (trainCountOnRails[i + railsCount])
                    {
                        bigWagonsFillAmount = UnityEngine.Random.Range(minTrainFillAmount, maxTrainFillAmount);
                    }
                    // A rail with no filled slot, and any train beyond railsCount, gets zero
                    // speed, zero fill and type -1.
                    if (smallWagonsFillAmount > 0 || bigWagonsFillAmount > 0)
                    {
                        trains1[i].InitTrain(myChunkID, trainsPower[i] * UnityEngine.Random.Range(minTrainSpeed, maxTrainSpeed), smallWagonsFillAmount, bigWagonsFillAmount, GetTrainType());
                    }
                    else
                    {
                        trains1[i].InitTrain(myChunkID, 0, 0, 0, -1);
                    }
                }
                else
                {
                    trains1[i].InitTrain(myChunkID, 0, 0, 0, -1);
                }
            }

            // Reads the train lengths produced by the InitTrain calls above, so it must run after
            // them.
            bool heavyTrains = false;
            for (int i = 0; i < trains1.Length; i++)
            {
                if (trains1[i].GetTrainsLength() > 12)
                {
                    heavyTrains = true;
                }
            }
            if (heavyTrains || trainsCount > 3)
            {
                // Parking fill is cut to 33–66% of its value. For example, 0.8 becomes somewhere
                // between 0.264 and 0.528.
                parkingPlacesFillAmount *= UnityEngine.Random.Range(0.33f, 0.66f);
            }

            parking.InitParking(parkingPlacesFillAmount);

            carOrganizer.myChunk = myChunkID;
        }

        private float GetRandomOneMinusOne()
        {
            return UnityEngine.Random.Range(0, 2) * 2 - 1;
        }

        public bool IsLastChunk()
        {
            return !roadOut.gameObject.activeSelf;
        }

        /// <summary>
        /// The top bound of the integer Random.Range is exclusive. Levels 5–9 give type 0 or 1,
        /// levels 10–14 give 0 to 2, and level 15 and up give 0 to 3.
        /// </summary>
        private int GetTrainType()
        {
            if (LevelManager.currentLevelID < 5)
            {
                return 0;
            }
            else if (LevelManager.currentLevelID < 10)
            {
                return UnityEngine.Random.Range(0, 2);
            }
            else if (LevelManager.currentLevelID < 15)
            {
                return UnityEngine.Random.Range(0, 3);
            }
            else
            {
                return UnityEngine.Random.Range(0, 4);
            }
        }

        /// <summary>
        /// Hiding roadOut is the state IsLastChunk checks. The coin places are also emptied.
        /// </summary>
        public void SetAsLastPrefab()
        {
            roadOut.gameObject.SetActive(false);
            winCoinPlaces = new Transform[0];
        }

        /// <summary>
        /// Null train entries are skipped. The particles and szlaban objects are hidden as well.
        /// </summary>
        public void DisableObjects()
        {
            for (int i = 0, length = trains1.Length; i < length; i++)
            {
                if (trains1[i] != null)
                {
                    trains1[i].DisableTrainObject();
                }
            }
            platformParticles.gameObject.SetActive(false);
            szlaban.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only trains are turned back on here. The particles and szlaban keep whatever state they
        /// are in.
        /// </summary>
        public void EnableObjects()
        {
            for (int i = 0, length = trains1.Length; i < length; i++)
            {
                if (trains1[i] != null)
                {
                    trains1[i].EnableTrainObject();
                }
            }
        }
    }
}
