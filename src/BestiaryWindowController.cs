using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists the monsters met, with their data from monsters.xml. The names are kept per save slot, beside
/// the slot's other files.
/// </summary>
public class BestiaryWindowController : GameWindow
{
	public TextAsset monstersTextAsset;
	public MonsterDisplayInformation monsterEntryPrefab;
	public Transform entriesParent;

	private List<string> defeatedMonsters;

	private string FilePath
	{
		get { return Application.persistentDataPath + "/" + GameController.saveSlot + "_BESTIARY.dat"; }
	}

	private void Awake()
	{
		defeatedMonsters = new List<string>();
		if (File.Exists(FilePath))
		{
			using (var file = File.Open(FilePath, FileMode.Open))
			{
				defeatedMonsters = (List<string>)Global.CreateSharpSerializer().Deserialize(file);
			}
		}
	}

	public void AddMonsterTooListIfNotDefeated(string monsterName)
	{
		if (!defeatedMonsters.Contains(monsterName))
		{
			defeatedMonsters.Add(monsterName);
		}
	}

	public void SaveDefeatedMonsters()
	{
		using (var file = File.Create(FilePath))
		{
			Global.CreateSharpSerializer().Serialize(defeatedMonsters, file);
		}
	}

	/// <summary>
	/// The entries are made anew each time the window opens.
	/// </summary>
	public override void ShowWindow()
	{
		base.ShowWindow();
		foreach (Transform entry in entriesParent)
		{
			Destroy(entry.gameObject);
		}

		List<MonsterData> monsters = MonstersInformations.Deserialize(monstersTextAsset.text).MonsterData;
		foreach (MonsterData monster in defeatedMonsters.Select(name => monsters.FirstOrDefault(m => m.Name == name)).Where(m => m != null))
		{
			MonsterDisplayInformation entry = Instantiate(monsterEntryPrefab);
			entry.transform.SetParent(entriesParent);
			entry.monsterData = monster;
		}
	}
}
