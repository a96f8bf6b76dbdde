/*
 * Map editing is driven through menus, pick lists and raw mouse events given in map pixels, which
 * Drive scales to the view. The sequence runs from adding two squads through dragging, selecting,
 * right-click waypoints, the tooltip and deselection. Deployment tiles are toggled by zone, and
 * every action is tried before any map is loaded. CalcRoute, AddWaypoint, Limit and
 * CalcFormationSize are called directly and checked against worked numbers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Zenvomex;

public class MapEditingTests
{
	/// <summary>
	/// A double-click on the list is taken as picking that template; Pick returns only when the
	/// dialog ends with OK.
	/// </summary>
	static void AddSquad(CEditor editor, int template)
	{
		Drive.Answer<CPickList>(() => Drive.Menu(editor, "&Edit", "&Add Squad..."), pick =>
		{
			pick.List.SelectedIndex = template;
			Drive.Raise(pick.List, "DoubleClick", EventArgs.Empty);
		});
	}

	[Fact]
	public void SquadsAreAddedSelectedDraggedAndGivenWaypoints()
	{
		using (CEditor editor = Drive.Editor(true))
		{
			AddSquad(editor, 0);
			AddSquad(editor, 1);

			Assert.Equal(2, CEditor.mSquadList.Length);
			CSquad swordsmen = CEditor.mSquadList[0];
			CSquad archers = CEditor.mSquadList[1];
			Assert.Equal(0, swordsmen.mSquadType);
			// Men and name ID come from template 0 in the side data.
			Assert.Equal(60, swordsmen.mMen);
			Assert.Equal(1, swordsmen.mNameID);
			Assert.Equal(0, swordsmen.mWaypoints[0].mFormation);
			Assert.Equal(1, archers.mWaypoints[0].mFormation);
			Assert.True(swordsmen.mDeployed);
			// Placed inside the 64-pixel border.
			Assert.Equal(new Point(64, 64), new Point(swordsmen.mWaypoints[0].mX, swordsmen.mWaypoints[0].mY));

			// Both stand at (64,64); the first in the list is hit. Drag it well away.
			Drive.Mouse(editor, "Down", MouseButtons.Left, 70, 70);
			Drive.Mouse(editor, "Move", MouseButtons.Left, 170, 150);
			Drive.Mouse(editor, "Up", MouseButtons.Left, 170, 150);
			// Dragging by (100,80) from (64,64) gives (164,144); the x value snaps down to the
			// 8-pixel tile at 160.
			Assert.Equal(new Point(160, 144), new Point(swordsmen.mWaypoints[0].mX, swordsmen.mWaypoints[0].mY));
			// The title set by SelectSquad shows that the drag also selected the swordsmen.
			Assert.Equal("(0) SWORDSMEN", editor.Text);

			// A click selects the archers alone.
			Drive.Click(editor, MouseButtons.Left, 70, 66);
			Assert.Equal(1, editor.mCurrentSquad);
			Assert.Equal("(1) ARCHERS", editor.Text);
			Assert.True(archers.mWaypoints[0].mSelected);
			Assert.False(swordsmen.mWaypoints[0].mSelected);

			// Right click adds a waypoint on the clicked tile to the selected squad only.
			Drive.Click(editor, MouseButtons.Right, 64 + 8 * 10 + 3, 64 + 8 * 5 + 3);
			Assert.Equal(2, archers.mWaypoints.Length);
			// The click at (147,107) lies in tile (10,5), and the waypoint snaps to that tile's
			// corner, 64+80 and 64+40.
			Assert.Equal(new Point(144, 104), new Point(archers.mWaypoints[1].mX, archers.mWaypoints[1].mY));
			Assert.Single(swordsmen.mWaypoints);

			// The tooltip names the squad under the mouse and the tile.
			Drive.Mouse(editor, "Move", MouseButtons.None, 66, 66);
			// The name comes from the string store and not the template; (66-64)/8 gives tile [0,
			// 0].
			Assert.Equal("(1) Hill Archers\n[0, 0]", CEditor.mTooltip.GetToolTip(Drive.View(editor)));

			// A click on empty ground clears the selection.
			Drive.Click(editor, MouseButtons.Left, 300, 300);
			Assert.False(archers.mWaypoints[0].mSelected);

			// With both selected, as Ctrl+click leaves them, each right click gives both a
			// waypoint and keeps them selected; one in the border is kept inside it.
			swordsmen.mWaypoints[0].mSelected = archers.mWaypoints[0].mSelected = true;
			Drive.Click(editor, MouseButtons.Right, 64 + 8 * 20 + 3, 64 + 8 * 20 + 3);
			// (20,20) lies in the 64-pixel border, so the waypoint is clamped to (64,64).
			Drive.Click(editor, MouseButtons.Right, 20, 20);
			Assert.True(swordsmen.mWaypoints[0].mSelected && archers.mWaypoints[0].mSelected);
			Assert.Equal(3, swordsmen.mWaypoints.Length);
			// The swordsmen go from 1 to 3 waypoints, and the archers from 2 to 4.
			Assert.Equal(4, archers.mWaypoints.Length);
			Assert.Equal(new Point(64, 64), new Point(archers.mWaypoints[3].mX, archers.mWaypoints[3].mY));
		}
	}

	[Fact]
	public void DeploymentTilesToggleByZone()
	{
		using (CEditor editor = Drive.Editor(true))
		{
			int[] deploy = CEditor.mBattleMap.mDeployment;
			// Tiles are numbered row by row: 3 + 2*48 = 99.
			int tile = 3 + 2 * CEditor.GetOrderTileWidth();

			Drive.Menu(editor, "&Edit", "Show &Deployment");
			Assert.True(CEditor.mShowDeploy);

			// 64+24+4 and 64+16+4 fall in the middle of tile (3,2).
			Drive.Click(editor, MouseButtons.Left, 64 + 3 * 8 + 4, 64 + 2 * 8 + 4);
			Assert.Equal(1, deploy[tile]);
			Drive.Click(editor, MouseButtons.Left, 64 + 3 * 8 + 4, 64 + 2 * 8 + 4);
			// A second left click clears zone 1 again.
			Assert.Equal(0, deploy[tile]);

			// Zone 2 only on a skirmish map.
			Drive.Click(editor, MouseButtons.Right, 64 + 3 * 8 + 4, 64 + 2 * 8 + 4);
			Assert.Equal(0, deploy[tile]);
			Drive.Menu(editor, "&Edit", "&Skirmish Map");
			Drive.Click(editor, MouseButtons.Right, 64 + 3 * 8 + 4, 64 + 2 * 8 + 4);
			Assert.Equal(2, deploy[tile]);

			// Outside the grid nothing changes.
			Drive.Click(editor, MouseButtons.Left, 500, 370);
			Drive.Click(editor, MouseButtons.Right, 500, 370);
			// Only the zone-2 tile from above is still set.
			Assert.Single(Array.FindAll(deploy, d => d != 0));

			Drive.Menu(editor, "&Edit", "Show &Deployment");
			Assert.False(CEditor.mShowDeploy);
		}
	}

	[Fact]
	public void NothingFailsBeforeAMapIsLoaded()
	{
		using (CEditor editor = Drive.Editor(false))
		{
			// With no map the handler returns before it shows a list, so Answer finds nothing to
			// act on.
			AddSquad(editor, 0);
			Assert.Empty(CEditor.mSquadList);

			Drive.Menu(editor, "&Edit", "Show &Deployment");
			Drive.Menu(editor, "&Edit", "&Skirmish Map");
			Drive.Click(editor, MouseButtons.Left, 100, 100);
			Drive.Click(editor, MouseButtons.Right, 100, 100);
			Drive.Mouse(editor, "Move", MouseButtons.None, 120, 120);
			// No map means no squad and no tile, so the tooltip stays empty.
			Assert.Equal("", CEditor.mTooltip.GetToolTip(Drive.View(editor)));
		}
	}

	/// <summary>
	/// Builds a start and a goal waypoint and returns only the list of points that CalcRoute
	/// produces.
	/// </summary>
	static Point[] Route(int x0, int y0, int x1, int y1, int facing)
	{
		CWaypoint start = new CWaypoint(0);
		CWaypoint end = new CWaypoint(1);
		start.mX = x0; start.mY = y0;
		end.mX = x1; end.mY = y1; end.mFacing = facing;
		return new CSquad().CalcRoute(start, end).route;
	}

	[Fact]
	public void CalcRouteTakesItsLegOrderFromTheGoalFacing()
	{
		// Each route holds the start, every unit step and the goal. Facing left or right runs the
		// x leg first, facing top runs the y leg first, and a route with no movement is empty.
		Assert.Equal(new[] { new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(2, 1) }, Route(0, 0, 2, 1, TRoute.ORDER_TARGET_LEFT));
		Assert.Equal(new[] { new Point(2, 1), new Point(1, 1), new Point(0, 1), new Point(0, 0) }, Route(2, 1, 0, 0, TRoute.ORDER_TARGET_RIGHT));
		Assert.Equal(new[] { new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(2, 1) }, Route(0, 0, 2, 1, TRoute.ORDER_TARGET_TOP));
		Assert.Equal(new[] { new Point(0, 2), new Point(0, 1), new Point(0, 0) }, Route(0, 2, 0, 0, 0));
		Assert.Empty(Route(5, 5, 5, 5, 0));
	}

	[Fact]
	public void AddWaypointStopsAtThirtyTwo()
	{
		CSquad squad = new CSquad();
		// Starts at 1 because a new squad already holds waypoint 0; 31 adds reach 32, and the next
		// add is refused.
		for (int w = 1; w < CSquad.MAX_ORDERS_IN_SQUAD; w++)
		{
			Assert.True(squad.AddWaypoint());
		}
		Assert.False(squad.AddWaypoint());
		Assert.Equal(32, squad.mWaypoints.Length);
		// Each waypoint's mIndex matches its position in the array.
		Assert.Equal(31, squad.mWaypoints[31].mIndex);
	}

	[Fact]
	public void LimitClampsInsideTheBorderAndSnapsToTiles()
	{
		using (CEditor editor = Drive.Editor(true))
		{
			CWaypoint way = new CWaypoint(0);
			way.mX = 1000; way.mY = -20;
			Drive.View(editor).Limit(ref way, 60);
			// 16x16 block on a 512x384 map: the far edge stops at 512-64.
			Assert.Equal(new Point(432, 64), new Point(way.mX, way.mY));

			way.mX = 101; way.mY = 310;
			Drive.View(editor).Limit(ref way, 60);
			// Both values snap down to a multiple of 8: 101 gives 96 and 310 gives 304.
			Assert.Equal(new Point(96, 304), new Point(way.mX, way.mY));
		}
	}

	[Fact]
	public void CalcFormationSizeSpansTheFilledCells()
	{
		using (CEditor editor = new CEditor())
		{
			// The rectangle covers only the filled cells, so fewer men give a shorter block in
			// formation 0, while LINE (formation 1) is 32 wide.
			Assert.Equal(new Rectangle(0, 0, 16, 16), CEditor.mSideData.CalcFormationSize(0, 60));
			Assert.Equal(new Rectangle(0, 0, 16, 10), CEditor.mSideData.CalcFormationSize(0, 40));
			Assert.Equal(new Rectangle(0, 0, 10, 2), CEditor.mSideData.CalcFormationSize(0, 5));
			Assert.Equal(new Rectangle(0, 0, 32, 6), CEditor.mSideData.CalcFormationSize(1, 40));
		}
	}
}
