using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

namespace Goetia{
	/// <summary>
	/// Holds the parsed save tree in memory. The id lists mirror its arrays so lookups don't have
	/// to walk the JSON.
	/// </summary>
	public class GameDataManager {
		public UnityEvent<string> OnEnigmaUpdated;
		public string currentLevel;
		protected JSONNode saveNodes;
		public List<string> rooms;

		private string _fileName;
		private bool _createNew;

		// Dictionary contenant uniquement l'ensemble des nodes dont on a besoin pour mettre à jour les données
		// ces nodes existent dans le JSONNode saveNodes
		private Dictionary<string, JSONNode> registerById;

		private List<string> enigmas;
		private List<string> readJournalEntries;
		private List<string> cutScenes;

		private List<string> codex;


		// Constructeur -> fileName = chemin de sauvegarde Application.persistant... 
		//et createNew un bool true si on veut partir sur un gameData vierge
		public GameDataManager(string fileName, bool createNew){
			_fileName = fileName;
			_createNew = createNew;
			OnEnigmaUpdated = new SUnityEvent ();
		}
		
		public List<string> Enigmas{
			get { return enigmas; }
		}

		public List<string> ReadJournalEntries{
			get { return readJournalEntries; }
		}

		public List<string> CutScenes{
			get { return cutScenes; }
		}

		public List<string> Codex{
			get { return codex; }
		}

		// Chargé le fichier de sauvegarde s'il existe ou créer un fichier avec une sauvegarde vierge
		public string LoadGame(){
			// Start level, kept when the file holds no currentLevel.
			currentLevel = "00_01_depart";
			string fileContent = string.Empty;

			if (_createNew || !File.Exists(_fileName)) {
				// Blank save with every registry empty and version 10. Nothing reaches disk until
				// a later write.
				fileContent = "{objects:[]}{enigmas:[]}{cutScenes:[]}{codex:[]}{rooms:[]}{readJournalEntries:[]}{version:"+Migrations.GameVersion+"}";
			} else {
			    using (StreamReader sr = new StreamReader(_fileName, Encoding.UTF8)) {
			        fileContent = sr.ReadToEnd();
			    }
			}

			saveNodes = JSONNode.Parse(fileContent);
			
			if (saveNodes["currentLevel"] != null){
				currentLevel = saveNodes["currentLevel"];
			}

			registerById = new Dictionary<string, JSONNode>();
			
			JSONNode tmpNode = saveNodes["objects"];

			if (null == tmpNode){
				Debug.LogError("There is no objects node in the savefile!");
			}
			else	
			{
				JSONArray objs = saveNodes["objects"].AsArray;
				foreach(JSONNode obj in objs){
					if (null != obj && null != obj["id"]) {
						// Dictionary.Add throws if two saved objects share an id.
						registerById.Add(obj["id"], obj);
					}
				}
			}


			// on rempli le registre d'enigme récupéré
			enigmas = new List<string>();
			tmpNode = saveNodes["enigmas"];

			if (null == tmpNode){
				Debug.LogError("aucune enigme");
			}
			else	
			{
				JSONArray jsonEnigmas = saveNodes["enigmas"].AsArray;
				foreach(JSONNode enigma in jsonEnigmas){
					if (null != enigma && null != enigma["id"]) {
						enigmas.Add(enigma["id"]);
					}
				}
			}


			// on remplie le registre des cut scene jouées
			cutScenes = new List<string> ();
			tmpNode = saveNodes ["cutScenes"];
			if (null == tmpNode) {
				Debug.LogError ("aucune cutScene");
			} else {
				JSONArray jsonCutScene = saveNodes ["cutScenes"].AsArray;
				foreach (JSONNode cutScene in jsonCutScene) {
					if(null != cutScene && null != cutScene["id"]){
						cutScenes.Add (cutScene ["id"]);
					}
				}
			}

			// on remplie le registre du codex
			codex = new List<string> ();
			tmpNode = saveNodes ["codex"];

			if (null == tmpNode) {
				Debug.LogError ("aucune element dans le codex");
			} else {
				JSONArray jsonCodex = saveNodes ["codex"].AsArray;
				foreach (JSONNode codexEntry in jsonCodex) {
					if (null != codexEntry && null != codexEntry ["id"]) {
						codex.Add (codexEntry ["id"]);
					}
				}
			}
			//on récupére toutes les salles visitées
			rooms = new List<string> ();
			tmpNode = saveNodes ["rooms"];

			if (null == tmpNode) {
				Debug.LogError ("aucune piece visitée");
			} else {

				JSONArray jsonRooms = saveNodes ["rooms"].AsArray;
				foreach (JSONNode room in jsonRooms) {
					if (null != room && null != room ["id"]) {
						rooms.Add (room["id"]);
					}
				}
			}
			
			//on récupère toutes les entrées lues du journal
			readJournalEntries = new List<string> ();
			tmpNode = saveNodes ["readJournalEntries"];

			if (null == tmpNode) {
				Debug.LogError ("aucune entrée lue dans le journal");
			} else {

				JSONArray jsonJournalEntryRead = saveNodes ["readJournalEntries"].AsArray;
				foreach (JSONNode journalEntry in jsonJournalEntryRead) {
					if (null != journalEntry) {
						// Journal entries are stored as bare strings, not as {id} objects like the
						// other registries, so the value itself is read.
						readJournalEntries.Add (journalEntry.Value);
					}
				}
			}
			
			// Skipped whenever a blank save was requested.
			if (!_createNew){
				Migrations migrations = new Migrations(_fileName);
			}
			return currentLevel;
		}

		// fonction pour modifier les objets de l'univers de jeu 
		public void UpdateObjects(List<BaseObjectData> allObjToUpdate){

			// Changes stay in memory until SaveGame or a registry update writes the file. Known
			// objects are edited in place through registerById, whose nodes are the ones inside
			// saveNodes. New ones are appended and registered, so the next call updates them
			// instead of adding them twice.
			foreach(BaseObjectData bod in allObjToUpdate){
				if (registerById.ContainsKey(bod.objectId)) {
					UpdateObjectData(bod.objectId, bod);
				}
				else
				{
					JSONNode node = SerializeFromObjectData(bod);
					JSONArray tmpArray = saveNodes["objects"].AsArray;
					tmpArray.Add(bod.objectId, node);
					registerById.Add (bod.objectId, node);
				}

			}

		}

		// fonction permettant de retirer un objet de l'univers de jeu (écrit au prochain SaveGame)
		public void RemoveObject(string objectId){
			if (registerById.Remove (objectId)) {
				JSONArray tmpArray = saveNodes["objects"].AsArray;
				tmpArray.Remove (tmpArray.FindIndex (objectId));
			}
		}

		// fonction de sauvegarde du jeu dans le fichier
		// l'ensemble des registres a été mis à jour en utilisant leur methode respective
		// et la fonction UpdateObject
		public bool SaveGame(string currentLevel){
			// Always true; a failed write surfaces as an exception instead.
			bool isSaveSucceed = true;

			// Only the saved node takes the level. The parameter hides the field, so the field is
			// left unchanged.
			saveNodes ["currentLevel"] = currentLevel;

			// Overwrites the whole file with the full tree, including any pending object changes.
			using (StreamWriter sw = new StreamWriter(_fileName)) {
				sw.Write(saveNodes.ToString());
				isSaveSucceed = true;
			}

			return isSaveSucceed;
		}


		// fonction permettant d'ajouté une enigme au registre des enigmes
		// les enigmes sont définies par des clefs unique correspondant au player prefs
		// qui sont utilisées pour enregistré l'état de certaines enigmes
		public void UpdateEnigma(string enigma){
			// Only a first-time key is recorded, announced and written. Listeners run before the
			// file is written.
			if (!enigmas.Contains (enigma)) {
				JSONNode tempNode = JSONNode.Parse ("{}");
				tempNode ["id"] = enigma;
				JSONArray tempArray = saveNodes ["enigmas"].AsArray;
				tempArray.Add (enigma, tempNode);
				enigmas.Add (enigma);

				OnEnigmaUpdated.Invoke (enigma);
				using (StreamWriter sw = new StreamWriter (_fileName)) {
					sw.Write (saveNodes.ToString ());
				}
			}
		}

		public void UpdateVersion(int newVersion){
			// Stored as a string and written at once.
			saveNodes["version"].Value = newVersion.ToString();
			Save();
		}

		public void JournalEntryRead(string journal_entry){
			// Plain string entry, matching how LoadGame reads this array.
			if (!readJournalEntries.Contains (journal_entry)) {
				JSONArray tempArray = saveNodes ["readJournalEntries"].AsArray;
				tempArray.Add (journal_entry);
				readJournalEntries.Add (journal_entry);
				Save ();
			}
		}

		public bool IsJournalEntryRead(string journal_entry){
			return readJournalEntries.Contains (journal_entry);
		}

		private void Save(){
			using (StreamWriter sw = new StreamWriter (_fileName)) {
				sw.Write (saveNodes.ToString ());
			}
		}

		// fonction permettant de supprimer une enigme au registre des enigmes
		public void DeleteEnigma(string enigma){
			// Removing raises no OnEnigmaUpdated event.
			if (enigmas.Contains (enigma)) {
				JSONNode tempNode = JSONNode.Parse ("{}");
				tempNode ["id"] = enigma;
				JSONArray tempArray = saveNodes ["enigmas"].AsArray;
				tempArray.Remove (tempArray.FindIndex (enigma));
				enigmas.Remove (enigma);

				using (StreamWriter sw = new StreamWriter (_fileName)) {
					sw.Write (saveNodes.ToString ());
				}
			}
		}


		// fonction permettant de mettre à jour le registre des cutScenes jouées
		public  void UpdateCutScene(string cutScene){
			if (!cutScenes.Contains (cutScene)) {
				JSONNode tempNode = JSONNode.Parse ("{}");
				tempNode ["id"] = cutScene;
				JSONArray tempArray = saveNodes ["cutScenes"].AsArray;
				tempArray.Add (cutScene, tempNode);
				cutScenes.Add (cutScene);

				using (StreamWriter sw = new StreamWriter (_fileName)) {
					sw.Write (saveNodes.ToString ());
				}
			}
		}


		// fonction permettant de mettre à jour le registre du codex (entree textuelles)
		public void UpdateCodex(string[] codexEntries){

			// Each new entry writes the file separately; known entries are skipped.
			foreach (string entryName in codexEntries) {
				UpdateCodex (entryName);
			}
		}

		public void UpdateRooms(string current){
			if (!rooms.Contains (current)) {
				JSONNode tempNode = JSONNode.Parse ("{}");
				tempNode ["id"] = current;
				JSONArray tempArray = saveNodes ["rooms"].AsArray;
				tempArray.Add (current,tempNode);
				rooms.Add (current);

				using (StreamWriter sw = new StreamWriter (_fileName)) {
					sw.Write (saveNodes.ToString ());
				}

				// The three 06_ rooms don't count toward exploration. Example: 30 visited rooms
				// including 06_01_NEXUS2 and 06_03_CRYPTE count as 28.
				int comptRoom = rooms.Count;

				if(rooms.Contains("06_01_NEXUS2")){
					comptRoom--;
				}
				if(rooms.Contains("06_02_CLAIRIERE")){
					comptRoom--;
				}
				if(rooms.Contains("06_03_CRYPTE")){
					comptRoom--;
				}

				// Checked only when a new room is added, so every later new room calls the unlock
				// again.
				if (comptRoom >= ProgressIndicator.TotalRooms) {
					PublishWrapperFactory.Instance.UnlockAchievement (Achievement.Explorator);
				}
			}
		}

		public void UpdateCodex(string codexEntry){
			if (!codex.Contains (codexEntry)) {
				JSONNode tempNode = JSONNode.Parse ("{}");
				tempNode ["id"] = codexEntry;
				JSONArray tempArray = saveNodes ["codex"].AsArray;
				tempArray.Add (codexEntry, tempNode);
				codex.Add (codexEntry);

				using (StreamWriter sw = new StreamWriter (_fileName)) {
					sw.Write (saveNodes.ToString ());
				}

				int comptCodex = codex.Count;

				// Same rule for codex entries: the unlock is called again for each new entry at or
				// past the total.
				if (comptCodex >= ProgressIndicator.TotalCodexEntries) {
					PublishWrapperFactory.Instance.UnlockAchievement (Achievement.Reader);
				}
			}
		}


		// fonction qui retourne la liste d'objet présent dans le level passé en parametre
		public List<BaseObjectData> GetObjectInLevel(string levelName){
			List<BaseObjectData> objs = new List<BaseObjectData> ();

			JSONNode tmpNode = saveNodes["objects"];

			if (null == tmpNode){
				Debug.LogError("There is no objects node in the savefile!");
			}
			else
			{
				JSONArray jsonObjs = saveNodes["objects"].AsArray;
				foreach(JSONNode jsonObj in jsonObjs){
					// Objects whose current level is this one, whatever level they came from.
					if (null != jsonObj && null != jsonObj["id"] && null != jsonObj["currentLevel"] && jsonObj["currentLevel"].Value.Equals(levelName)) {
						objs.Add (SerializeToObjectData(jsonObj));
					}
				}
			}

			return objs;
		}

		//fonction pour renvoyer la liste des objets provenant de la room passé en parametre et dont le niveau actuel n'est pas la room passé en parametre
		//c'est à dire les objets qui n'ont plus leur place dans leur niveau d'origine
		public List<BaseObjectData> GetObjectFromLevel(string levelName){
			List<BaseObjectData> objs = new List<BaseObjectData> ();
			
			JSONNode tmpNode = saveNodes["objects"];
			
			if (null == tmpNode){
				Debug.LogError("There is no objects node in the savefile!");
			}
			else
			{
				JSONArray jsonObjs = saveNodes["objects"].AsArray;
				foreach(JSONNode jsonObj in jsonObjs){
					if (null != jsonObj && null != jsonObj["id"] && null != jsonObj["originLevel"] && jsonObj["originLevel"].Value.Equals(levelName) && jsonObj["originLevel"].Value != jsonObj["currentLevel"].Value) {
						objs.Add (SerializeToObjectData(jsonObj));
					}
				}
			}
			
			return objs;
		}


		public bool ObjectExist(string objectName) {
			JSONNode tmpNode = saveNodes["objects"];
			if (null == tmpNode){
				Debug.LogError("There is no objects node in the savefile!");
			}
			else
			{
				JSONArray jsonObjs = saveNodes["objects"].AsArray;
				foreach(JSONNode jsonObj in jsonObjs){
					// Matches on prefab name, not id; the first object with that prefab decides.
					if (objectName.Equals( (string)jsonObj["prefab"]) ) {
						return true;
					}
				}
			}
			return false;
		}

		public BaseObjectData getObject(string objectName) {
			JSONNode tmpNode = saveNodes["objects"];
			if (null == tmpNode){
				Debug.LogError("There is no objects node in the savefile!");
			} else {
				JSONArray jsonObjs = saveNodes["objects"].AsArray;
				foreach(JSONNode jsonObj in jsonObjs){
					// First object with this prefab. Null when none matches or when the objects
					// node is missing.
					if (objectName.Equals( (string)jsonObj["prefab"]) ) {
						return SerializeToObjectData(jsonObj);
					}
				}
			}
			return null;
		}

		#region private methods

		// fonctions permettant de mettre à jour les registres ou des données de sauvegarde
		private void UpdateObjectData(string objId, BaseObjectData data){
			// Throws KeyNotFoundException for an unregistered id; UpdateObjects checks before
			// calling.
			JSONNode refNode = registerById[objId];
			
			refNode["className"].Value=data.GetType().Name;
			refNode["id"].Value=data.objectId;
			refNode["prefab"].Value=data.prefabName;
			refNode["isKinematic"].Value=data.isKinematic;
			refNode["isPossessible"].Value=data.isPossessible;
			refNode["currentLevel"].Value=data.currentLevel;
			refNode["originLevel"].Value=data.originLevel;
			// Layout shared with both converters: position x, y, z at 0–2 and rotation x, y, z, w
			// at 3–6.
			JSONArray temp = refNode ["transform"].AsArray;
			temp[0].AsFloat = data.position.x;			
			temp[1].AsFloat = data.position.y;			
			temp[2].AsFloat = data.position.z;			
			
			temp[3].AsFloat = data.rotation.x;			
			temp[4].AsFloat = data.rotation.y;			
			temp[5].AsFloat = data.rotation.z;			
			temp[6].AsFloat = data.rotation.w;			
		}

		// fonction de conversion en json a exporté et à importé
		private BaseObjectData SerializeToObjectData (JSONNode obj)
		{
			// Always builds a plain BaseObjectData; the stored className plays no part in choosing
			// the type.
			BaseObjectData dataObj = new BaseObjectData();
			dataObj.objectId = obj["id"].Value;
			dataObj.prefabName = obj["prefab"].Value;
			dataObj.currentLevel = obj["currentLevel"].Value;
			dataObj.originLevel = obj["originLevel"].Value;
			dataObj.isKinematic = obj["isKinematic"].Value;
			dataObj.isPossessible = obj["isPossessible"].Value;

			JSONArray temp = obj ["transform"].AsArray;
			dataObj.position = new Vector3(temp[0].AsFloat, temp[1].AsFloat, temp[2].AsFloat);
			dataObj.rotation = new Quaternion (temp [3].AsFloat, temp [4].AsFloat, temp [5].AsFloat, temp [6].AsFloat);
			
			return dataObj;
		}

		private JSONNode SerializeFromObjectData (BaseObjectData obj)
		{	
			JSONNode node = SimpleJSON.JSONNode.Parse("{}");
			// Runtime type name, so subclasses are saved under their own name.
			node["className"]=obj.GetType().Name;
			node["id"]=obj.objectId;
			node["prefab"]=obj.prefabName;
			node["isKinematic"]=obj.isKinematic;
			node["isPossessible"]=obj.isPossessible;
			node["currentLevel"]=obj.currentLevel;
			node["originLevel"]=obj.originLevel;
			JSONArray transform = new JSONArray();
			transform[0].AsFloat=obj.position.x;
			transform[1].AsFloat=obj.position.y;			
			transform[2].AsFloat=obj.position.z;			
			
			transform[3].AsFloat=obj.rotation.x;			
			transform[4].AsFloat=obj.rotation.y;			
			transform[5].AsFloat=obj.rotation.z;			
			transform[6].AsFloat=obj.rotation.w;			
			
			node["transform"]=transform;
			
			return node;
		}
		#endregion
	}
}
