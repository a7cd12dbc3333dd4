/*
 * Lays out a parking area by showing only the places a chosen size uses and scaling its circle and
 * margin to match, then hands those places out one at a time. Awake gathers every place from four
 * child groups into one flat array and detaches this object from its parent, keeping that parent
 * as the circle to scale. InitParking depends on both, so it must run after Awake. It parses the
 * chosen type's semicolon-separated index list into an order of places. The getters and step
 * methods then move a shared index through that order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Parking : MonoBehaviour
{
    /// <summary>
    /// Parking sizes listed in the same order as ParkingType, so a type's int value indexes this
    /// array.
    /// </summary>
    private int[] parkingSize = new int[] { 2, 6, 10, 14, 16, 20, 24, 28, 32 };
    public int myParkingSize = -1;

    public enum ParkingType { _2, _6, _10, _14, _16, _20, _24, _28, _32MAX };
    public string[] parkingTypeOrder;
    public float[] parkingTypeScale;

    private Transform[] placesTrans;
    private Transform parkingCircleToScale;
    public Transform parkingMarginToScale;
    public Transform[] currentParkingPlacesTrans;
    private bool initialized;

    private void Awake()
    {
        if (!initialized)
        {
            InitObject();
        }

        Transform p2 = transform.GetChild(0).GetChild(0);
        Transform p6 = transform.GetChild(0).GetChild(1);
        Transform p10 = transform.GetChild(1).GetChild(0);
        Transform p14 = transform.GetChild(1).GetChild(1);
        // The flat array joins the groups in the order p2, p6, p10, p14. The indices in
        // parkingTypeOrder count through this combined numbering.
        placesTrans = new Transform[p2.childCount + p6.childCount + p10.childCount + p14.childCount];

        int count = 0;
        for (int i = 0, length = p2.childCount; i < length; i++)
        {
            placesTrans[count++] = p2.GetChild(i);
        }
        for (int i = 0, length = p6.childCount; i < length; i++)
        {
            placesTrans[count++] = p6.GetChild(i);
        }
        for (int i = 0, length = p10.childCount; i < length; i++)
        {
            placesTrans[count++] = p10.GetChild(i);
        }
        for (int i = 0, length = p14.childCount; i < length; i++)
        {
            placesTrans[count++] = p14.GetChild(i);
        }

        // In Unity a child inherits its parent's scale. Moving this object up to its grandparent
        // lets InitParking rescale the circle without resizing the places.
        parkingCircleToScale = transform.parent;
        transform.parent = parkingCircleToScale.parent;
    }

    private void InitObject()
    {
        initialized = true;
    }

    private int[] currentParkingOrder;
    private int currentParkingOrderIndex = 0;

    public void InitParking(float fillAmount)
    {
        // A fill of 0 to 1 maps onto the nine types. For example, 0.5 × 8 = 4, which is _16 with a
        // size of 16.
        InitParking((ParkingType)(Mathf.RoundToInt(fillAmount * 8)));
    }

    private void InitParking(ParkingType parkingType)
    {
        if (!initialized)
        {
            InitObject();
        }

        myParkingSize = parkingSize[(int)parkingType];

        var orderString = parkingTypeOrder[(int)parkingType].Split(';');
        currentParkingOrder = new int[orderString.Length];
        currentParkingPlacesTrans = new Transform[orderString.Length];
        // Hides every place first, so places from an earlier type don't stay visible.
        for (int i = 0; i < placesTrans.Length; i++)
        {
            placesTrans[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < currentParkingOrder.Length; i++)
        {
            currentParkingOrder[i] = int.Parse(orderString[i]);
            placesTrans[currentParkingOrder[i]].gameObject.SetActive(true);
            currentParkingPlacesTrans[i] = placesTrans[currentParkingOrder[i]];
        }
        currentParkingOrderIndex = 0;

        parkingCircleToScale.localScale = new Vector3(parkingTypeScale[(int)parkingType], 1, parkingTypeScale[(int)parkingType]);
        // Types _20 and _24 use a fixed margin of 0.76. Every other type uses 0.9 times its circle
        // scale.
        if (parkingType == ParkingType._20 || parkingType == ParkingType._24)
        {
            parkingMarginToScale.localScale = new Vector3(0.76f, 1, 0.76f);
        }
        else
        {
            parkingMarginToScale.localScale = new Vector3(0.9f * parkingTypeScale[(int)parkingType], 1, 0.9f * parkingTypeScale[(int)parkingType]);
        }
    }

    /// <summary>
    /// Returns the place at the current index, then advances. The index grows even past the end.
    /// With two entries, three calls return the first place, the second place, then null.
    /// </summary>
    public Transform GetTargetParkingPlaceTransAndSwitchToNext()
    {
        currentParkingOrderIndex++;
        if (currentParkingOrderIndex - 1 >= currentParkingOrder.Length)
        {
            return null;
        }

        return placesTrans[currentParkingOrder[currentParkingOrderIndex - 1]];
    }

    /// <summary>
    /// Looks at the current place without advancing. Returns null once the index passes the end of
    /// the order.
    /// </summary>
    public Transform GetTargetParkingPlaceTrans()
    {
        if (currentParkingOrderIndex >= currentParkingOrder.Length)
        {
            return null;
        }

        return placesTrans[currentParkingOrder[currentParkingOrderIndex]];
    }

    public void SwitchToNextParkingPlace()
    {
        currentParkingOrderIndex++;
    }

    /// <summary>
    /// Steps back by val, stopping at zero.
    /// </summary>
    public void RollbackParkingPlace(int val)
    {
        currentParkingOrderIndex -= val;
        if (currentParkingOrderIndex < 0)
        {
            currentParkingOrderIndex = 0;
        }
    }

    /// <summary>
    /// True when the index is on the last entry or beyond it. For example, with six entries, an
    /// index of 5 returns true.
    /// </summary>
    public bool LastParkingPlace()
    {
        return currentParkingOrderIndex + 1 >= currentParkingOrder.Length;
    }
}
