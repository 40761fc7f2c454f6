using System;
using System.Collections.Generic;
using Xunit;

// The web API's JSON replies, read the way the client reads them (JSONH.unpack, then AnalysisJson).
public class ServerRepliesTests
{
	[Fact]
	public void ServerListReplyUnpacksIntoOneRowPerServer()
	{
		// Object/NewServers as ServerListController reads it: a packed list unpacked on its own.
		string reply = "[6,\"ID\",\"SN\",\"H1\",\"H2\",\"PC\",\"PM\",1,\"电信一区\",\"127.0.0.1:5000\",\"\",5056,5055,2,\"网通一区\",\"\",\"127.0.0.1:5001\",5058,5057]";
		Dictionary<string, object>[] rows = AnalysisJson.GetArrayData(JSONH.unpack(reply, false));
		Assert.Equal(2, rows.Length);
		Assert.Equal("1", rows[0]["ID"].ToString());
		Assert.Equal("电信一区", AnalysisJson.GetValue(rows, "SN", 0));
		Assert.Equal("127.0.0.1:5000", rows[0]["H1"]);
		Assert.Equal("", rows[0]["H2"].ToString());
		Assert.Equal(5058, rows[1]["PC"]);
	}

	[Fact]
	public void RankReplyUnpacksEachTableOfTheObject()
	{
		// Object/GetRankInfo as ServerController reads it: an object whose tables are packed lists.
		string reply = "{\"T_CB\":[3,\"ID\",\"NO\",\"NN\",42,1,\"甲\",7,2,\"乙\"],\"T_G\":[2,\"ID\",\"G\",9,12000]}";
		Dictionary<string, object> data = AnalysisJson.GetData(JSONH.unpack(reply));
		var top = data["T_CB"] as Dictionary<string, object>[];
		Assert.Equal(2, top.Length);
		Assert.Equal("42", top[0]["ID"].ToString());
		Assert.Equal("乙", top[1]["NN"]);
		Assert.Equal(12000, AnalysisJson.GetData(data, "T_G")[0]["G"]);
	}

	[Fact]
	public void ReplyOfTheWrongShapeIsRejected()
	{
		// A list where rows are expected, or rows that are not objects, end in the client's "json转换出错！".
		Assert.Equal("json转换出错！", Assert.Throws<Exception>(() => AnalysisJson.GetData("[{\"ID\":1}]")).Message);
		Assert.Equal("json转换出错！", Assert.Throws<Exception>(() => AnalysisJson.GetArrayData("[1,2,3]")).Message);
	}
}
