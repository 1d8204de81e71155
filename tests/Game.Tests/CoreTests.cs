/*
 * Exercises the shared library pieces directly, without loading a scene. The four areas are a
 * state machine receiving a dispatched message, parsing a hi-score server reply, paging and
 * inserting in a hi-score table, and building plane meshes as a quad, a nine-slice and after a
 * horizontal cut. The nested Counter, Counting and Restarted types form a minimal state machine
 * whose counters record what the current state saw.
 */
using System;
using UnityEngine;
using Xunit;

// The first commit's own library code as the game joins it: messages, hi-score data and
// plane meshes.
public class CoreTests : GameTest
{
	class Counter : StateMachine<Counter>
	{
		public int m_Restarts;
		public int m_Messages;
		/// <summary>
		/// The machine is its own owner, so states receive the Counter itself as their entity.
		/// </summary>
		public override Counter getOwner() { return this; }
	}

	class Counting : State<Counter>
	{
		public override void Enter(Counter entity) { }
		public override void Execute(Counter entity, float fTime) { }
		public override void Exit(Counter entity) { }
		public override bool OnMessage(Counter entity, Message msg)
		{
			entity.m_Messages++;
			// Any message whose hash differs from that of Restart is counted but left unhandled by
			// returning false.
			if (msg.m_Hash != Hash.MakeHash("Restart")) return false;
			entity.m_Restarts++;
			entity.ChangeState(new Restarted());
			return true;
		}
	}

	class Restarted : Counting
	{
		/// <summary>
		/// Once restarted, every message is refused, so a second Restart cannot raise the counters
		/// again.
		/// </summary>
		public override bool OnMessage(Counter entity, Message msg) { return false; }
	}

	[Fact]
	public void DispatcherMessageReachesTheCurrentStateByName()
	{
		Counter counter = new GameObject("Counter").AddComponent<Counter>();
		counter.ChangeState(new Counting());

		// A message hashed from another name reaches the current state but leaves it in place.
		Dispatcher.SendMessage(counter, counter, Hash.MakeHash("Recast"));
		Assert.IsType<Counting>(counter.m_currentState);
		Assert.Equal(1, counter.m_Messages);
		Dispatcher.SendMessage(counter, counter, Hash.MakeHash("Restart"));

		Assert.Equal(1, counter.m_Restarts);
		Assert.IsType<Restarted>(counter.m_currentState);
	}

	[Fact]
	public void ParseScoresReadsTheServerReply()
	{
		// The reply opens with running totals and a profile index; each entry's fields then begin
		// at its name, and the second entry carries only a name and score0.
		HiScoreData[] scores = HiScoreData.parseScores("total=25&first=10&profile_index=12&scores=2&name=Ann&score0=900&score1=3&data=7&name=Bob&score0=450");

		Assert.Equal(2, scores.Length);
		Assert.Equal("Ann", scores[0].name);
		Assert.Equal(900, scores[0].score0);
		Assert.Equal(3, scores[0].score1);
		Assert.Equal(7, scores[0].data);
		Assert.Equal(450, scores[1].score0);
		Assert.Equal(12, HiScoreData.profileScore);
	}

	[Fact]
	public void TablePagesWithinItsDataAndInsertsAScoreInOrder()
	{
		HiScoreTableData table = new HiScoreTableData("Global", null);
		table.scores = new HiScoreData[20];
		for (int i = 0; i < 20; i++) table.scores[i] = new HiScoreData { score0 = 1000 - i * 10 };
		table.totalScores = 20;

		// With 20 scores and a page size of 10, moving down from 0 reaches 10. A second move stays
		// at 10 but still returns true, and a move of 30 returns false.
		Assert.True(table.Down(10));
		Assert.Equal(10, table.currentIndex);
		Assert.True(table.Down(10));
		Assert.Equal(10, table.currentIndex);
		Assert.True(table.Up(5));
		Assert.Equal(5, table.currentIndex);
		Assert.False(table.Down(30));

		// 985 falls between 990 and 980, so it goes to index 2. The table stays at 20 entries, so
		// 810 drops off and 820 becomes last. A score below all the others returns -1.
		Assert.Equal(2, table.addScore(new HiScoreData { name = "New", score0 = 985 }));
		Assert.Equal("New", table.scores[2].name);
		Assert.Equal(980, table.scores[3].score0);
		Assert.Equal(820, table.scores[19].score0);
		Assert.Equal(-1, table.addScore(new HiScoreData { score0 = 1 }));
	}

	[Fact]
	public void PlaneMeshBuildsAQuadOrANineSliceAnchored()
	{
		GameObject go = new GameObject("Plane");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		PlaneMesh plane = go.AddComponent<PlaneMesh>();
		plane.Width = 4;
		plane.Height = 2;
		plane.actualWidth = 4;
		plane.actualHeight = 2;
		plane.addMesh();

		Mesh quad = go.GetComponent<MeshFilter>().mesh;
		Assert.Equal(4, quad.vertices.Length);
		Assert.Equal(6, quad.triangles.Length);
		Assert.Equal(4.0f, quad.bounds.size.x, 3);
		// With the default centred anchor the 4-wide quad runs from -2 to 2, using 4 vertices and
		// two triangles.
		Assert.Equal(0.0f, quad.bounds.center.x, 3);

		plane.cornerSize = 0.5f;
		plane.anchor = TextAnchor.LowerLeft;
		plane.addMesh();

		Mesh nine = go.GetComponent<MeshFilter>().mesh;
		// A corner size turns the plane into a 4 by 4 vertex grid, giving 9 quads times 6 indices
		// = 54. LowerLeft anchoring moves the centre to x 2.
		Assert.Equal(16, nine.vertices.Length);
		Assert.Equal(54, nine.triangles.Length);
		Assert.Equal(2.0f, nine.bounds.center.x, 3);

		// cut at half its width: the last two columns close up on the cut, the first two stay
		plane.horizontalSlice(0.5f);
		Mesh cut = go.GetComponent<MeshFilter>().mesh;
		for (int row = 0; row < 4; row++)
		{
			// Vertices are stored four per row, so row * 4 + k is column k. With the plane
			// spanning x 0 to 4, the cut sits at x 2, and column 3's u coordinate becomes 0.5.
			Assert.Equal(0.5f, cut.vertices[row * 4 + 1].x, 3);
			Assert.Equal(2.0f, cut.vertices[row * 4 + 2].x, 3);
			Assert.Equal(2.0f, cut.vertices[row * 4 + 3].x, 3);
			Assert.Equal(0.5f, cut.uv[row * 4 + 3].x, 3);
		}
	}
}
