using UnityEngine;

/// <summary>
/// A price label (a TextMesh): shows the price it is given, coloured by whether the team it is
/// given can pay it.
/// </summary>
public class SetupText : MonoBehaviour
{
	public Color canPay = Color.white;
	public Color cannotPay = Color.red;

	TeamManager team;
	int price;

	public void SetTeam(TeamManager t)
	{
		team = t;
		UpdateColor();
	}

	public void SetPrice(int p)
	{
		price = p;
		GetComponent<TextMesh>().text = Format.Cash(p);
		UpdateColor();
	}

	void Update()
	{
		UpdateColor();
	}

	void UpdateColor()
	{
		if (team) GetComponent<TextMesh>().color = team.Cash() >= price ? canPay : cannotPay;
	}
}
