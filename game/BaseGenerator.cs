/*
 * Builds a random square town of xSize by xSize cells. generate gives each cell in d a four-bit
 * exit mask, picks a four-way start cell, and marks as the end the first cell whose step count
 * equals length; build then places one rotated road prefab per remaining cell. GenerateTown runs
 * generate and build in that order. GetStart and GetEnd turn the sx/sy and ex/ey cells that
 * generate left into world positions.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BaseGenerator : MonoBehaviour
{
	public int xSize = 10;
	public UnityEngine.GameObject[] bE;
	public UnityEngine.GameObject[] bI;
	public UnityEngine.GameObject[] bL;
	public UnityEngine.GameObject[] bT;
	public UnityEngine.GameObject[] bX;
	public GameObject hide;
	/// <summary>
	/// World units per grid cell, applied to x and z only.
	/// </summary>
	public float blockSize = 10;
	public float blockRatio = 2;
	public GameObject team;
	private int map = 1;
	private int length = 1;
	private UnityEngine.GameObject[] visTable;
	private int[] d;
	private bool[] v;
	private int ex;
	private int ey;
	private int sx = 1;
	private int sy;
	public virtual void  Start()
	{
		if (hide)
		{
			hide.SetActive(false);
		}
	}

	/// <summary>
	/// leng becomes length, the step count from the start that generate looks for when it chooses
	/// the end cell.
	/// </summary>
	public virtual void  GenerateTown(int size, int leng)
	{
		xSize = size;
		length = leng;
		generate();
		build();
	}

	/// <summary>
	/// Grid rows run along negative z, so with blockSize 10 cell (3,2) gives (30,0,-20).
	/// </summary>
	public virtual Vector3 GetStart()
	{
		return new Vector3(sx * blockSize,0,- (sy) * blockSize);
	}

	public virtual Vector3 GetEnd()
	{
		return new Vector3(ex * blockSize,0,- (ey) * blockSize);
	}

	/// <summary>
	/// Returns 0 to a-1, since the integer Range excludes its maximum.
	/// </summary>
	public virtual int rnd(int a)
	{
		return UnityEngine.Random.Range(0,a);
	}

	/// <summary>
	/// Cells with mask 0 get no block, and that includes those generate empties as unreachable.
	/// </summary>
	public virtual void  build()
	{
		for (int y = 0; y < xSize; y++)
		{
			for (int x = 0; x < xSize; x++)
			{
				int n = x + y * xSize;
				if ((d[n] & 15) > 0)
				{
					buildRoom(x,y,d[n]);
				}
			}
		}
	}

	/// <summary>
	/// arr must be non-empty, since index 0 of an empty array fails.
	/// </summary>
	public virtual GameObject Rnd(GameObject[] arr)
	{
		return arr[UnityEngine.Random.Range(0,arr.Length)];
	}

	/// <summary>
	/// The low four bits are exits: 1 toward row y-1, 4 toward y+1, 2 toward x+1 and 8 toward x-1.
	/// One exit picks bE, two opposite exits bI, two adjacent bL, three bT and four bX. r counts
	/// quarter turns about up, so case 13's value of 4 is a full turn.
	/// </summary>
	public virtual void  buildRoom(int x, int y, int type)
	{
		GameObject tar = null;
		float r = new float();
		switch (type & 15)
		{
		case 1: 
			r = 2;
			tar = Rnd(bE);
			break;
		case 2: 
			r = 3;
			tar = Rnd(bE);
			break;
		case 4: 
			r = 0;
			tar = Rnd(bE);
			break;
		case 8: 
			r = 1;
			tar = Rnd(bE);
			break;
		case 5: 
			r = 0;
			tar = Rnd(bI);
			break;
		case 10: 
			r = 1;
			tar = Rnd(bI);
			break;
		case 3: 
			r = 1;
			tar = Rnd(bL);
			break;
		case 6: 
			r = 2;
			tar = Rnd(bL);
			break;
		case 12: 
			r = 3;
			tar = Rnd(bL);
			break;
		case 9: 
			r = 0;
			tar = Rnd(bL);
			break;
		case 11: 
			r = 1;
			tar = Rnd(bT);
			break;
		case 7: 
			r = 2;
			tar = Rnd(bT);
			break;
		case 14: 
			r = 3;
			tar = Rnd(bT);
			break;
		case 13: 
			r = 4;
			tar = Rnd(bT);
			break;
		case 15: 
			r = 0;
			tar = Rnd(bX);
			break;
		}
		// Straight pieces get a random extra 0 or 2 quarter turns, since a 180 degree turn keeps
		// both exits on the same axis.
		if ((type & 15) == 5 || (type & 15) == 10)
		{
			r += UnityEngine.Random.Range(0,2) * 2;
		}
		if (tar)
		{
			GameObject added = AddBlock(x,0,- (y),r * 90,tar);
		}
		else
		{
			Debug.Log(RuntimeServices.op_Addition("Wrong prefab for type: ",type));
		}
	}

	/// <summary>
	/// x and z are scaled by blockSize, y is used as given, and r is in degrees about world up.
	/// </summary>
	public virtual GameObject AddBlock(int x, int y, int z, float r, GameObject block)
	{
		GameObject real = null;
		real = (GameObject)GameObject.Instantiate(block,new Vector3(x * blockSize,y,z * blockSize),Quaternion.identity);
		if (real)
		{
			real.transform.Rotate(Vector3.up,r);
			return real;
		}
		else
		{
			return null;
		}
	}

	public virtual void  generate()
	{
		int size = xSize * xSize;
		d = (int[])new UnityScript.Lang.Array(size).ToBuiltin(typeof(int));
		v = new bool[size];
		int[] o = null;
		o = (int[])new UnityScript.Lang.Array(size).ToBuiltin(typeof(int));
		int i = 0;
		for (; i < size; i++)
		{
			o[i] = 0;
			// 1 + rnd(15) gives 1 to 15, so every cell starts with at least one exit.
			d[i] = 1 + rnd(15);
		}
		// A blockRatio below 2 forces a lattice. Even rows get left-right roads at odd x, and odd
		// rows get up-down roads at even x and empty cells at odd x.
		if (blockRatio < 2)
		{
			for (int x = 0; x < xSize; x++)
			{
				for (int y = 0; y < xSize; y++)
				{
					i = x + y * xSize;
					if (y % 2 == 0)
					{
						if (x % 2 == 1)
						{
							d[i] = 10;
						}
					}
					else {
						if (y % 2 == 1)
						{
							if (x % 2 == 1)
							{
								d[i] = 0;
							}
							else {
								d[i] = 5;
							}
						}
					}
				}
			}
		}
		// Clears exits that point off the grid: up on the first row, down on the last, left on the
		// first column and right on the last.
		i = 0;
		for (; i < size; i++)
		{
			if (i < xSize)
			{
				d[i] = d[i] & 14;
			}
			else {
				if (i >= (xSize * (xSize - 1)))
				{
					d[i] = d[i] & 11;
				}
			}
			if (i % (xSize) == 0)
			{
				d[i] = d[i] & 7;
			}
			if (i % (xSize) == (xSize - 1))
			{
				d[i] = d[i] & 13;
			}
		}
		// Makes each exit two-way by setting the matching bit on the neighbour, except that an up
		// or right exit is dropped from both cells 1 time in 50. The exits cleared at the border
		// keep these neighbour indexes inside the grid.
		for (int x = 0; x < xSize; x++)
		{
			for (int y = 0; y < xSize; y++)
			{
				i = x + y * xSize;
				if ((d[i] & 1) != 0)
				{
					if (rnd(50) != 0)
					{
						d[i - xSize] = d[i - xSize] | 4;
					}
					else {
						d[i - xSize] = d[i - xSize] & 11;
						d[i] = d[i] & 14;
					}
				}
				if ((d[i] & 4) != 0)
				{
					d[i + xSize] = d[i + xSize] | 1;
				}
				if ((d[i] & 2) != 0)
				{
					if (rnd(50) != 0)
					{
						d[i + 1] = d[i + 1] | 8;
					}
					else {
						d[i + 1] = d[i + 1] & 7;
						d[i] = d[i] & 13;
					}
				}
				if ((d[i] & 8) != 0)
				{
					d[i - 1] = d[i - 1] | 2;
				}
			}
		}
		sx = -1;
		// The start is the first four-way cell from index xSize + 3 onward, which for xSize 10 is
		// row 1, column 3.
		i = xSize + 3;
		for (; i < size; i++)
		{
			if ((d[i] & 15) == 15)
			{
				o[i] = 1;
				sx = i % (xSize);
				sy = (int)Mathf.Floor(i / (xSize));
				break;
			}
		}
		// If there is no four-way cell, the whole grid is generated again by recursion.
		if (sx == -1)
		{
			generate();
		}
		else {
			// Spreads step counts out from the start's 1 through each counted cell's own exits. A
			// cell keeps the first count it gets, and the sweep is repeated xSize squared times.
			for (int h = 0; h < (xSize * xSize); h++)
			{
				for (i = 0; i < (xSize * xSize); i++)
				{
					int dist = o[i];
					if (dist > 0)
					{
						dist++;
						if ((d[i] & 2) != 0 && o[i + 1] == 0)
						{
							o[i + 1] = dist;
						}
						if ((d[i] & 8) != 0 && o[i - 1] == 0)
						{
							o[i - 1] = dist;
						}
						if ((d[i] & 1) != 0 && o[i - xSize] == 0)
						{
							o[i - xSize] = dist;
						}
						if ((d[i] & 4) != 0 && o[i + xSize] == 0)
						{
							o[i + xSize] = dist;
						}
					}
				}
			}
			// The end is the first cell, in index order, whose count equals length. Unreached
			// cells are emptied, and if no cell matches, the grid is generated again.
			ex = -1;
			for (i = 0; i < size; i++)
			{
				if (ex == -1 && o[i] == length)
				{
					ex = i % (xSize);
					ey = (int)Mathf.Floor(i / (xSize));
				}
				if (o[i] < 1)
				{
					d[i] = 0;
				}
			}
			if (ex == -1)
			{
				generate();
			}
		}
	}

}
