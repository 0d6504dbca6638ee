using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for Graph API queries and the entries they answer.
/// </summary>
public static class GraphUtil
{
	/// <summary>
	/// The picture path of a user. Only the size parameters that are given are asked for.
	/// </summary>
	public static string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null)
	{
		var query = "/" + facebookID + "/picture?";
		if (width != null) {
			query += "width=" + width + "&";
		}
		if (height != null) {
			query += "height=" + height + "&";
		}
		if (type != null) {
			query += "type=" + type;
		}
		return query.TrimEnd('&', '?');
	}

	public static int GetScoreFromEntry(object entry)
	{
		var scoreEntry = (Dictionary<string, object>) entry;
		return Convert.ToInt32(scoreEntry["score"]);
	}
}
