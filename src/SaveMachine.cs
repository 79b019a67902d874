/*
 * Keeps a SaveData record with BinaryFormatter. The constructor loads at once, and each progress
 * method changes data and then saves. Outside the web player the data goes to a file in the
 * persistent data folder; in the web player it is stored Base64-encoded under a PlayerPrefs key.
 */
using System.IO;
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveMachine {

	public SaveData data;
	public string filePath = Application.persistentDataPath + "/fancy.save";
	bool storeInFile = true;

	public SaveMachine () {

		if(Application.isWebPlayer)
        {
            storeInFile = false;
		}
		Load();


	}
	
	public void ChallengeComplete(SaveData.Challenge challenge){

		// A challenge that is already recorded is neither added again nor saved.
		if(!data.challenges.Contains(challenge))
        {
			data.challenges.Add(challenge);
			Save();
		}
	}

	public void CountVictory(){
		data.wins++;
        Save();
	}

	public int CountDeath(){
		data.deaths++;
		Save();
		return data.deaths;
	}

	public void Save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		
		if(storeInFile){
			FileStream file = File.Create(filePath);
			bf.Serialize(file, data);
			file.Close();

		}else{
			MemoryStream mstream = new MemoryStream();
			bf.Serialize(mstream, data);
			PlayerPrefs.SetString("SaveData", Convert.ToBase64String(mstream.GetBuffer() ));
		}
	}

	public void Load()
	{
		if(storeInFile)
        {

			if (File.Exists(Application.persistentDataPath + "/fancy.save"))
			{
				BinaryFormatter bf = new BinaryFormatter();
				FileStream file = File.Open(Application.persistentDataPath + "/fancy.save", FileMode.Open);
				try
				{
					data = (SaveData)bf.Deserialize(file);
				}
				finally
				{
					file.Close();
				}
			}else{
				// With no save present, a fresh record is created and written right away.
				data = new SaveData();
				Save();
			}
		}else{

			string dataString = PlayerPrefs.GetString("SaveData");
			if( !string.IsNullOrEmpty(dataString) ) {
				BinaryFormatter bf = new BinaryFormatter();
				MemoryStream mstream = new MemoryStream( Convert.FromBase64String(dataString) );
				data = (SaveData)bf.Deserialize(mstream);
			}else{
				data = new SaveData();
				Save();
			}


		}
	}
}
