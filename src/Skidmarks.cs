using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	private static Skidmarks instance;
	public static Skidmarks Instance
	{
		get
		{
			if(instance==null)
			{
				instance = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] Skidmarks not found!");
				}
			}
			return instance;
		}
	}

	public int maxMarks = 1024;

	//ring buffer of sections: a section joins the one at its lastIndex (-1: first of a strip)
	private Vector3[] positions;
	private float[] intensities;
	private int[] lastIndices;
	private int markIndex;
	private int count;

	//sections held (at most maxMarks); read by the example's state print
	public int Count
	{
		get
		{
			return count;
		}
	}

	private void Awake()
	{
		positions = new Vector3[maxMarks];
		intensities = new float[maxMarks];
		lastIndices = new int[maxMarks];
		ClearSkidmarks();
	}

	public int AddSkidMark(Vector3 pos, float intensity, int lastIndex)
	{
		int index = markIndex;
		positions[index] = pos;
		intensities[index] = Mathf.Clamp01(intensity);
		lastIndices[index] = lastIndex;

		if(count < positions.Length)
		{
			count++;
		}
		markIndex++;
		if(markIndex >= positions.Length)
		{
			markIndex = 0;
		}
		return index;
	}

	public void ClearSkidmarks()
	{
		for(int i = 0; i < positions.Length; i++)
		{
			intensities[i] = 0;
			lastIndices[i] = -1;
		}
		markIndex = 0;
		count = 0;
	}
}
