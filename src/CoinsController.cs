/*
 * Keeps a fixed pool of coin objects, cloned at start from one scene coin, and reuses it across
 * levels. When the level manager reports that a level has loaded, coins from the pool are placed
 * at each platform's win-coin places, at randomly chosen train helper points and at a unique
 * random share of parking places, each tagged with its platform index as chunk ID. Only chunks 0
 * and 1 start visible. EnableCoins and DisableCoins then show or hide used coins by chunk, and
 * unloading hides every pooled coin.
 */
using System;
using UnityEngine;

public class CoinsController : MonoBehaviour
{
    /// <summary>
    /// Cached by the Instance getter after the first successful scene lookup.
    /// </summary>
    static CoinsController instance;

    public GameObject firstCoinObject;

    /// <summary>
    /// Pool built once in Start; buforIndex is the next slot GetCoin hands out and is not reset
    /// between levels.
    /// </summary>
    Coin[] coinsBufor;
    int buforIndex;
    public int buforLength = 100;
    public float coinRotDelta = 40;

    public static CoinsController Instance
    {
        get
        {
            // If no CoinsController exists in the scene, an error is logged and null is returned,
            // so callers get null.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CoinsController)) as CoinsController;
                if (instance == null)
                    Debug.LogError("[GalmeLor] CoinsController not found!");
            }

            return instance;
        }
    }

    void Start()
    {
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;

        Transform thisTransform = transform;

        //share buffor between all levels, because buffor includes platform parking places and winCoing places, which length is known
        coinsBufor = new Coin[buforLength];
        Vector3 initialCoinPosVec = Vector3.zero;
        // Slot 0 reuses the scene coin itself; every other slot is a clone parented here at that
        // coin's local position, so a buforLength of 100 gives the original plus 99 clones.
        for (int i = 0; i < coinsBufor.Length; i++)
        {
            if (i == 0)
            {
                coinsBufor[i] = firstCoinObject.GetComponent<Coin>();
                initialCoinPosVec = coinsBufor[i].transform.localPosition;
            }
            else
            {
                coinsBufor[i] = Instantiate(firstCoinObject).GetComponent<Coin>();
                coinsBufor[i].transform.parent = thisTransform;
                coinsBufor[i].transform.localPosition = initialCoinPosVec;
            }
        }
    }

    Coin GetCoin()
    {
        // Wraps around to slot 0, so a level that asks for more coins than the pool holds re-Inits
        // the earliest coins handed out.
        if (buforIndex >= coinsBufor.Length)
            buforIndex = 0;

        return coinsBufor[buforIndex++];
    }

    void HandleLevelLoadIsDone()
    {
        //create coins for this level

        //platforms loaded: coins at starting points + random places at parking + coins in trains
        ScenePrefabsManager levelPrefabsManager = FindObjectOfType<ScenePrefabsManager>();

        //calculate count of parking places
        int parkingPlacesCount = 0;
        for (int i = 0; i < levelPrefabsManager.levelPlatforms.Length; i++)
            parkingPlacesCount += levelPrefabsManager.levelPlatforms[i].parking.currentParkingPlacesTrans.Length;

        //prepare bufor for these parking places
        Transform[] parkingPlaceCoinPosBufor = new Transform[parkingPlacesCount];
        // Parallel to parkingPlaceCoinPosBufor: holds the platform index of each collected parking
        // place, used later as the coin's chunk ID.
        int[] parkingPlaceCoinPosBuforChunkIDs = new int[parkingPlacesCount];

        //create coins for win places (present posittion of coins already generated for current winCoinPlaces placements)
        int parkingPlaceCoinPosBuforIndex = 0;
        // Advanced after each win-place and parking coin, giving rotations of 0, 40, 80 and so on
        // with the default delta; train coins do not advance it.
        float rotD = 0;
        for (int i = 0; i < levelPrefabsManager.levelPlatforms.Length; i++)
        {
            for (int j = 0; j < levelPrefabsManager.levelPlatforms[i].winCoinPlaces.Length; j++)
            {
                //instantiate one coin & place it in current position
                GetCoin().Init(levelPrefabsManager.levelPlatforms[i].winCoinPlaces[j].position, rotD, false, i);

                rotD += coinRotDelta;
            }

            //collect parking points near platform
            for (int j = 0; j < levelPrefabsManager.levelPlatforms[i].parking.currentParkingPlacesTrans.Length; j++)
            {
                parkingPlaceCoinPosBuforChunkIDs[parkingPlaceCoinPosBuforIndex] = i;
                parkingPlaceCoinPosBufor[parkingPlaceCoinPosBuforIndex] = levelPrefabsManager.levelPlatforms[i].parking.currentParkingPlacesTrans[j];

                parkingPlaceCoinPosBuforIndex++;
            }

            for (int j = 0; j < levelPrefabsManager.levelPlatforms[i].trains1.Length; j++)
            {
                if (levelPrefabsManager.levelPlatforms[i].trains1[j] != null)
                {
                    // Helpers A and B each get a coin independently, with about a 50% chance; a
                    // null helper gets none.
                    if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
                    {
                        Transform coinPosHelper = levelPrefabsManager.levelPlatforms[i].trains1[j].GetCoinPosHelperA();
                        if (coinPosHelper != null)
                            GetCoin().Init(coinPosHelper, true, i);
                    }

                    if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
                    {
                        Transform coinPosHelper = levelPrefabsManager.levelPlatforms[i].trains1[j].GetCoinPosHelperB();
                        if (coinPosHelper != null)
                            GetCoin().Init(coinPosHelper, true, i);
                    }
                }
            }
        }

        // Share of parking places that get coins: below level 10 it is 0.2, 10 to 19 is 0.3, 20 to
        // 29 is 0.4, and 30 or above is 0.5.
        float percentOfParking = 0.2f;
        if (LevelManager.currentLevelID >= 30) percentOfParking = 0.5f;
        else if (LevelManager.currentLevelID >= 20) percentOfParking = 0.4f;
        else if (LevelManager.currentLevelID >= 10) percentOfParking = 0.3f;

        //choose some parking places, create coins & set unique random positions for coins
        int randomPlacesCount = Mathf.RoundToInt(parkingPlacesCount * percentOfParking);
        // For example, 12 parking places at level 15 give RoundToInt(3.6) = 4 coins; this array
        // marks the places already taken.
        bool[] randomPlacesBufor = new bool[parkingPlacesCount];

        for (int i = 0; i < randomPlacesCount; i++) //create one coin each iteration
        {
            //find one unique random position for coin
            int parkingPlaceBuforIndex = -1;
            // Redraws until an unused place comes up; the counter stops the loop after about 10000
            // draws and logs an error.
            int safe = 0;
            do
            {
                if (safe++ > 10000)
                {
                    Debug.LogError("[GalmeLor] WD exp!");
                    break;
                }

                parkingPlaceBuforIndex = UnityEngine.Random.Range(0, parkingPlacesCount);
            } while (randomPlacesBufor[parkingPlaceBuforIndex] == true);

            //set coin active
            GetCoin().Init(parkingPlaceCoinPosBufor[parkingPlaceBuforIndex].position, rotD, UnityEngine.Random.Range(0f, 1f) < 0.1f * parkingPlaceCoinPosBuforChunkIDs[parkingPlaceBuforIndex], parkingPlaceCoinPosBuforChunkIDs[parkingPlaceBuforIndex]);

            // The third Init argument above is true with a chance of 0.1 per chunk index, so chunk
            // 3 gives 30% and chunk 10 or later always gives true.
            rotD += coinRotDelta;
            randomPlacesBufor[parkingPlaceBuforIndex] = true; //mark this parking point as used so that there is not possition generated for chosen point
        }

        //platforms loaded -> update chunks enable/disable states
        for (int i = 0; i < coinsBufor.Length; i++)
        {
            // Only coins placed for a level are touched; coins in chunks other than 0 and 1 stay
            // hidden until EnableCoins is called for their chunk.
            if (coinsBufor[i].used == true)
            {
                if (coinsBufor[i].chunkID == 0 || coinsBufor[i].chunkID == 1)
                    coinsBufor[i].gameObject.SetActive(true);
                else
                    coinsBufor[i].gameObject.SetActive(false);
            }
        }
    }


    void HandleLevelUnload()
    {
        // Clears every pool slot, whether or not it was used in the level being unloaded.
        for (int i = 0; i < coinsBufor.Length; i++)
            coinsBufor[i].Hide();
    }


    /// <summary>
    /// Unused coins are skipped, so a chunk with no coins leaves everything unchanged.
    /// </summary>
    public void EnableCoins(int chunkID)
    {
        for (int i = 0; i < coinsBufor.Length; i++)
        {
            if (coinsBufor[i].used == true && coinsBufor[i].chunkID == chunkID)
                coinsBufor[i].gameObject.SetActive(true);
        }
    }

    public void DisableCoins(int chunkID)
    {
        for (int i = 0; i < coinsBufor.Length; i++)
        {
            if (coinsBufor[i].used == true && coinsBufor[i].chunkID == chunkID)
                coinsBufor[i].gameObject.SetActive(false);
        }
    }
}
