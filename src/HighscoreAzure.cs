/*
 * Keeps a leaderboard in a remote mobile-service table of Highscore rows. Start builds the client
 * and table handle from the inspector URL and table name, so every query or insert must come after
 * Start has run. Queries sorted by score or by time go to OnReadItemsCompleted, which replaces the
 * highscores list and sets canGenerateNewRank; calls that pass their own callback skip that step.
 * The pending _score is set through SetNewScore and SetNewNick, sent by the InsertItem overloads
 * that take no score, and replaced by the server's copy when an insert returns Created.
 */
using UnityEngine;
using System.Collections.Generic;
using Unity3dAzure.MobileServices;
using System;
using RestSharp;
using Newtonsoft.Json;

[Serializable]
public class Highscore
{
	public Highscore() {}
	public string id { get; set; }
	
	public string username { get; set; }

    public int score { get; set; }

    public int time { get; set; }

    public override string ToString()
	{ 
		// The arguments are placed out of order, so id prints last: id "a", username "bob", score
		// 10 and time 30 give "username: bob score: 10 time:30 id: a".
		return string.Format("username: {1} score: {2} time:{3} id: {0}", id, username, score, time);
	}
}

[Serializable]
public class Message
{
	public Message() {}
	public string message { get; set; }

	public override string ToString()
	{ 
		return string.Format("message: {0}", message);
	}
}

public class Leaderboard : MonoBehaviour {
	
	private MobileServiceClient _client;
	private MobileServiceTable<Highscore> _table;
	
	private Highscore _score;

    [SerializeField]
    private string _appUrl = "PASTE_YOUR_APP_URL";

    [SerializeField]
    private string _tableName = "PASTE_YOUR_TABLE_NAME";

	[HideInInspector]
	public List<Highscore> highscores = new List<Highscore>();

	[HideInInspector]
	public bool canGenerateNewRank = true; 

	private void Start () {
		highscores = new List<Highscore>();
		Debug.Log("Azure App Service");
		_client = new MobileServiceClient(_appUrl);
		Debug.Log(_client);
		// Both fields stay null until this runs, so a query or insert made before Start throws a
		// NullReferenceException.
		_table = _client.GetTable<Highscore>(_tableName);
		Debug.Log(_table);
	}

	public void QueryItemsByHighscore(){
		// Orders rows by highest score first.
		QueryItems (new CustomQuery(string.Empty, "score desc", "101"));
	}

	public void QueryItemsByTime(){
		// Orders rows by shortest time first.
		QueryItems (new CustomQuery(string.Empty, "time asc", "101"));
	}
	
	private void QueryItems(CustomQuery query)
	{		
		_table.Query (query, OnReadItemsCompleted);
	}

	private void QueryItems(CustomQuery query, Action<IRestResponse<List<Highscore>>> callback)
	{		
		_table.Query (query, callback);
	}

	private void OnReadItemsCompleted(IRestResponse<List<Highscore>> response)
	{
		if (response == null) {
			Debug.Log("Error: Response == null");
			return;
		}
		
		// Any status other than OK, including other 2xx codes, is only logged and leaves
		// highscores unchanged.
		if (response.StatusCode == System.Net.HttpStatusCode.OK) {
			Debug.Log("OnReadItemsCompleted data: " + response.Content);
			
			List<Highscore> results = response.Data;
			
			Debug.Log("Read items count: " + results.Count);
			highscores = results;
			canGenerateNewRank = true;
		} else {
			Debug.Log("Error Status:" + response.StatusCode + 
			          " Uri: " + response.ResponseUri);			
		}
	}

	/// <summary>
	/// Sends the pending _score set by SetNewScore. It returns false without a request when the
	/// username is empty, and true only means the request was started, not that it succeeded.
	/// </summary>
	public bool InsertItem()	
	{
		if (isValid(_score)) {
			_table.Insert (_score, OnInsertItemCompleted);
			return true;
		}
		return false;
	}
	
	public bool InsertItem(Highscore score)	
	{
		if (isValid(score)) {
			_table.Insert (score, OnInsertItemCompleted);
			return true;
		} 
		return false;
	}

	/// <summary>
	/// With a caller-supplied callback, OnInsertItemCompleted does not run, so _score is not
	/// replaced by the server's reply.
	/// </summary>
	public bool InsertItem(Highscore score, Action<IRestResponse<Highscore>> callback)
	{
		if (isValid(score)) {
			_table.Insert (score, callback);
			return true;
		} 
		return false;
	}

	public bool InsertItem(Action<IRestResponse<Highscore>> callback)
	{
		if (isValid(_score)) {
			_table.Insert (_score, callback);
			return true;
		} 
		return false;
	}

	private bool isValid (Highscore highscore){
		if (highscore.username.Length > 0) {
			return true;
		} else {
			Debug.Log("username needs to be at least 1 letter");
			return false;
		}
	}
	
	private void OnInsertItemCompleted(IRestResponse<Highscore> response)
	{
		// Only 201 Created counts as success, and the returned row, which carries the server's id,
		// becomes the new pending _score.
		if (response.StatusCode == System.Net.HttpStatusCode.Created) {
			
			Debug.Log("OnInsertItemCompleted: " + response.Data);

			_score = response.Data;
		} else {
			Debug.Log("Error Status:" + response.StatusCode + 
			          " Uri: " + response.ResponseUri);			
		}
	}

	public void SetNewNick(string nick){
		// Edits the pending score object in place, so SetNewScore or a Created insert must have
		// set _score first.
		_score.username = nick;
	}

	public void OpenNewRecordWindowIfSucces(Highscore score, bool byScore, Action<IRestResponse<List<Highscore>>> callback){
		string filter;
		// With byScore true and a score of 500 the filter is "score gt 500"; otherwise a time of
		// 42 gives "time gt 42". Either way the results are ordered by score descending and passed
		// to the caller's callback.
		if (byScore) {
			filter = string.Format ("score gt {0}", score.score);
		} else {
			filter = string.Format ("time gt {0}", score.time);
		}

		QueryItems (new CustomQuery(filter, "score desc", "101"), callback);
	}

	public void SetNewScore(Highscore score){
		_score = score;
	}
}
