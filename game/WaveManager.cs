using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Runs the mission's waves (on the "scripts" object, next to the Spawners). Each wave is saved as
/// it starts ("SaveMission"+mIndexD holds the wave, TeamManager.Save the team), so a mission left
/// in the middle of a wave comes back at the start of that wave. The last wave ends in Victory.
/// </summary>
[System.Serializable]
public class WaveManager : MonoBehaviour
{
	/// <summary>Zombies of the first wave and the rise per wave, over all Spawners.</summary>
	public int zombies = 8;
	public int zombiesPerWave = 2;
	/// <summary>Birds come from this wave on.</summary>
	public int birdsFromWave = 3;
	/// <summary>Cash given to the team between waves.</summary>
	public int bonus = 100;
	/// <summary>Seconds before each wave's zombies come.</summary>
	public float pause = 5;
	/// <summary>Every bossEvery-th wave (and the last one) brings one bossPrefab.</summary>
	public GameObject bossPrefab;
	public int bossEvery = 5;
	/// <summary>Seconds between the victory and the return to the menu.</summary>
	public float victoryTime = 5;
	public string menuScene = "mainmenu";

	TeamManager team;
	Spawner[] spawners;

	public virtual IEnumerator Start()
	{
		// One frame, so TeamManager has loaded the saved mission and the Spawners have started.
		yield return null;
		team = TeamManager.instance;
		spawners = (Spawner[]) GetComponents(typeof(Spawner));
		int index = MissionManager.mIndexD;
		int wave = Mathf.Max(SaveWrapper.GetInt("SaveMission" + index), 1);
		while(true)
		{
			MissionManager.SetWave(wave);
			team.SetWave(Trl.Get("tWave") + " " + wave + "/" + MissionManager.LastWaveNum());
			team.Save(index);
			SaveWrapper.SetInt("SaveMission" + index, wave);
			SaveWrapper.Save();
			yield return new WaitForSeconds(pause);

			int n = zombies + zombiesPerWave * (wave - 1);
			for(int i = 0; i < spawners.Length; i++)
			{
				spawners[i].amount = n / spawners.Length + (i < n % spawners.Length ? 1 : 0);
				spawners[i].dogsAmount = MissionManager.GetZombieDogsNum();
				spawners[i].birdsAmount = wave >= birdsFromWave ? 1 : 0;
			}
			if(bossPrefab && spawners.Length > 0 && (wave % bossEvery == 0 || MissionManager.LastWave()))
				Instantiate(bossPrefab, spawners[0].transform.position, Quaternion.identity);

			while(!WaveOver())
				yield return new WaitForSeconds(0.5f);

			if(MissionManager.LastWave())
			{
				SaveWrapper.DeleteKey("SaveMission" + index);
				team.Victory();
				team.SetWave(Trl.Get("tVictory"));
				yield return new WaitForSeconds(victoryTime);
				SceneManager.LoadScene(menuScene);
				yield break;
			}
			team.Restart(bonus);
			wave++;
		}
	}

	/// <summary>No zombies left to come and none (nor dogs) alive; the registry's first slot is not a monster.</summary>
	public virtual bool WaveOver()
	{
		for(int i = 0; i < spawners.Length; i++)
			if(spawners[i].amount > 0) return false;
		MonsterScript ms = MonsterScript.instance;
		return ms.AliveZombieNum() <= 1 && ms.dog.length <= 1;
	}

	/// <summary>The mission is aborted: its save is dropped and the menu loaded.</summary>
	public virtual void EndGame()
	{
		SaveWrapper.DeleteKey("SaveMission" + MissionManager.mIndexD);
		SaveWrapper.Save();
		SceneManager.LoadScene(menuScene);
	}
}
