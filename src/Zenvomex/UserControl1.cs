/*
 * Draws the battle map scaled to fit the control and lets the user edit squads and deployment on
 * it, reading and changing the static CEditor state. Resize computes mScale, the screen pixels per
 * map pixel that every paint and mouse handler uses to convert between screen and map coordinates.
 * Paint layers the map image, the 8-pixel order-tile grid inside a 64-pixel border, each deployed
 * squad's routes and waypoint shapes, and optionally the deployment tiles. The mouse handlers
 * select, drag and add waypoints, or toggle deployment tiles when CEditor.mShowDeploy is set,
 * sharing drag state through fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Zenvomex
{
    public class UserControl1 : System.Windows.Forms.UserControl
    {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public UserControl1()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		private void InitializeComponent()
		{
			this.Name = "UserControl1";
			this.Size = new System.Drawing.Size(608, 488);
			this.Resize += new System.EventHandler(this.UserControl1_Resize);
			this.Load += new System.EventHandler(this.UserControl1_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserControl1_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.UserControl1_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UserControl1_MouseMove);
			this.MouseLeave += new System.EventHandler(this.UserControl1_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserControl1_MouseDown);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.UserControl1_Resize_Layout);
		}


		/// <summary>
		/// Screen pixels per map pixel; it is zero until UserControl1_Resize first runs.
		/// </summary>
		float	mScale;

		private void UserControl1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Calls the base erase directly, bypassing this class's OnPaintBackground override, so
			// the background is cleared on every paint even when the framework's erase was
			// skipped.
			base.OnPaintBackground(e);

			if	((CEditor.mBattleMap!=null)&&(CEditor.mBattleMap.mPCX!=null)&&(CEditor.mBattleMap.mPCX.mBitmap!=null))
			{
				SolidBrush	redbrush	= new SolidBrush(Color.DarkRed);
				SolidBrush	deploysidebrush	= new SolidBrush(Color.Magenta);
				SolidBrush	deploybrush	= new SolidBrush(Color.Red);
				Pen			gridpen	= new Pen(Color.DarkBlue);
				Rectangle	rst			= new Rectangle();
				Rectangle	rsst		= new Rectangle();
				RectangleF	desR		= new RectangleF();
				RectangleF	srcR		= new RectangleF();

				// SourceCopy and nearest-neighbour sampling keep map pixels hard-edged when scaled
				// up; the -0.5 source offset lines the sampled pixels up with their centres.
				e.Graphics.CompositingMode		= System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				e.Graphics.InterpolationMode	= System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

				srcR.X	= -0.5f;
				srcR.Y	= -0.5f;
				srcR.Width	= CEditor.mBattleMap.mPCX.mBitmap.Width;
				srcR.Height	= CEditor.mBattleMap.mPCX.mBitmap.Height;
				desR.X		= 0;
				desR.Y		= 0;
				// The image is stretched to the map's mWidth by mHeight, not to the bitmap's own
				// size.
				desR.Width	= mScale*CEditor.mBattleMap.mWidth;
				desR.Height	= mScale*CEditor.mBattleMap.mHeight;
				e.Graphics.DrawImage( CEditor.mBattleMap.mPCX.mBitmap, desR, srcR, GraphicsUnit.Pixel);

				// Outlines the playable area, which is inset 64 map pixels on each side: for a
				// 1024-wide map at scale 0.5 it starts at 32 and is 448 wide.
				rst.X		= Convert.ToInt32(64*mScale);
				rst.Y		= Convert.ToInt32(64*mScale);
				rst.Width	= Convert.ToInt32( mScale*(CEditor.mBattleMap.mWidth - 128));
				rst.Height	= Convert.ToInt32(mScale*(CEditor.mBattleMap.mHeight - 128));
				e.Graphics.DrawRectangle( gridpen, rst);
				int		x,y;
				// Draws one line per tile row, every 8 map pixels from the inset, at screen y =
				// (y*8+64)*mScale; row 3 at scale 2 lands at 176.
				for	(y=0;y<CEditor.GetOrderTileHeight();y++)
				{
					PointF	A	= new PointF();
					PointF	B	= new PointF();

					A.X	=rst.X;
					A.Y	=y*8;
					B.X	=rst.X + rst.Width;
					B.Y	=y*8;
					A.Y	+=64;
					B.Y	+=64;
					A.Y	*=mScale;
					B.Y	*=mScale;
					e.Graphics.DrawLine( gridpen, A,B);
				}

				for	(x=0;x<CEditor.GetOrderTileWidth();x++)
				{
					PointF	A	= new PointF();
					PointF	B	= new PointF();

					A.Y	=rst.Y;
					A.X	=x*8;
					B.Y	=rst.Y + rst.Height;
					B.X	=x*8;
					A.X	+=64;
					B.X	+=64;
					A.X	*=mScale;
					B.X	*=mScale;
					e.Graphics.DrawLine( gridpen, A,B);
				}

				PointF A1 = new PointF();
				PointF B1 = new PointF();
				PointF C	= new PointF();
				PointF D1	= new PointF();

				for	(int p=0;p<CEditor.mSquadList.GetLength(0);p++)
				{
					if	(CEditor.mSquadList[p].mDeployed==false)	continue;

					PointF	cen	= new PointF();
					PointF	centre	= new PointF();


					// Every waypoint shape of a squad uses the size of its first waypoint's
					// formation; rsst keeps that scaled size for the waypoint loop.
					rst	= CEditor.mSideData.CalcFormationSize( CEditor.mSquadList[p].mWaypoints[0].mFormation,CEditor.mSquadList[p].mMen);
					rst.Width	= Convert.ToInt32(rst.Width*mScale);
					rst.Height	= Convert.ToInt32(rst.Height*mScale);
					rsst	= rst;

					// Do the routing for each part of the squad's path

					for	(int j=1;j<CEditor.mSquadList[p].mWaypoints.GetLength(0);j++)
					{
						// Each route tile is marked by the square from 3 to 5 map pixels inside
						// its 8-pixel cell, so a point at (100,200) at scale 1 fills (103,203) to
						// (105,205).
						int		v		= 3;
						TRoute route	= CEditor.mSquadList[p].CalcRoute(CEditor.mSquadList[p].mWaypoints[j-1],CEditor.mSquadList[p].mWaypoints[j]);
	
						for	(int k=0;k<route.route.GetLength(0);k++)
						{
							x			= Convert.ToInt32(route.route[k].X*mScale);
							y			= Convert.ToInt32(route.route[k].Y*mScale);
							A1.X		= Convert.ToInt32(x + (v-0)*mScale);
							A1.Y		= Convert.ToInt32(y + (v-0)*mScale);

							B1.X		= x + (8-v)*mScale;
							B1.Y		= y + (v-0)*mScale;
							C.X			= x + (8-v)*mScale;
							C.Y			= y + (8-v)*mScale;

							D1.X		= x + (v-0)*mScale;
							D1.Y		= y + (8-v)*mScale;

							PointF[] Points		= { A1, B1, C, D1 };

							e.Graphics.FillPolygon( redbrush, Points);
						}
					}

					// Draw the squad as a move diamond but this time draw
					for	(int j=0;j<CEditor.mSquadList[p].mWaypoints.GetLength(0);j++)
					{
						rst	= rsst;
						rst.X	+= Convert.ToInt32(CEditor.mSquadList[p].mWaypoints[j].mX*mScale);
						rst.Y	+= Convert.ToInt32(CEditor.mSquadList[p].mWaypoints[j].mY*mScale);

						cen.X	=rst.X + rst.Width/2;
						cen.Y	=rst.Y + rst.Height/2;
						centre.X	= rst.Width/2;
						centre.Y	= rst.Height/2;

						A1	= cen;
						D1	= A1;
						C	= A1;
						B1	= A1;

						// Only the first waypoint uses its facing; later waypoints are drawn at
						// angle 0. The corners are the half-extents rotated about the centre: at
						// angle 90 (mFacing 180), sin is 1 and cos is 0, so A1 is centre+(w/2,h/2)
						// and C is centre-(w/2,h/2); at angle 0 the half-extents swap axes.
						int	facing	= CEditor.mSquadList[p].mWaypoints[j].mFacing - 90;
						if	(j!=0)	facing=0;
						float	sin	= (float)Math.Sin(facing*Math.PI/180);
						float	cos	= (float)Math.Cos(facing*Math.PI/180);

						A1.X	+= (centre.X*sin)+(centre.Y*cos);
						A1.Y	+=  (centre.Y*sin)-(centre.X*cos);

						B1.Y	+= -((centre.Y*sin)+(centre.X*cos));
						B1.X	+= centre.X*sin-centre.Y*cos;

						C.X		+= -(centre.X*sin)+-(centre.Y*cos);
						C.Y		+=-((centre.Y*sin)-(centre.X*cos));

						D1.Y	+= (centre.Y*sin)+(centre.X*cos);
						D1.X	+= -(centre.X*sin-centre.Y*cos);


						PointF[] Points		= { A1, B1, C, D1 };

						e.Graphics.FillPolygon( redbrush, Points);


						// The icon is mapped onto A1, B1 and D1 as its upper-left, upper-right and
						// lower-left corners, so it turns with the squad; only the top-left
						// quarter of the icon bitmap is drawn.
						if	(j==0)
						{
							srcR.X	= -0.5f;
							srcR.Y	= -0.5f;
							srcR.Width	= CEditor.mSideData.mSquads[CEditor.mSquadList[p].mSquadType].icon.mBitmap.Width/2;
							srcR.Height	= CEditor.mSideData.mSquads[CEditor.mSquadList[p].mSquadType].icon.mBitmap.Height/2;
	
							PointF[] LevelDests	= { A1, B1, D1 };

							e.Graphics.DrawImage( CEditor.mSideData.mSquads[CEditor.mSquadList[p].mSquadType].icon.mBitmap, LevelDests, srcR, GraphicsUnit.Pixel);
						}

						// Selected waypoints get a magenta outline, unselected waypoints of side 0
						// get a light green one, and the rest get none.
						if	(CEditor.mSquadList[p].mWaypoints[j].mSelected==true)
						{
							Pen	deployforsidepen = new Pen(Color.Magenta);
							deployforsidepen.Width = 3;

							e.Graphics.DrawPolygon(  deployforsidepen, Points);
							deployforsidepen.Dispose();
						}
						else if	(CEditor.mSquadList[p].mSide==0)
						{
							Pen	deployforsidepen = new Pen(Color.LightGreen);
							deployforsidepen.Width = 3;

							e.Graphics.DrawPolygon(  deployforsidepen, Points);
							deployforsidepen.Dispose();
						}
					}
				}

				if	(CEditor.mShowDeploy==true)
				{

					// Each non-zero entry of the row-major mDeployment array is drawn as a square
					// inset 2 map pixels in its cell: tile (2,1) at scale 1 spans (82,74) to
					// (86,78). Value 1 is drawn magenta, 2 red, and any other value is not filled.
					for	(y=0;y<CEditor.GetOrderTileHeight();y++)
					{
						for	(x=0;x<CEditor.GetOrderTileWidth();x++)
						{
							int	vv		= 2;
							int	deploy	= CEditor.mBattleMap.mDeployment[x+(y*CEditor.GetOrderTileWidth())];

							if	(deploy==0)	continue;

							A1.X		= (x*8);
							A1.Y		= (y*8);

							B1.X		= A1.X + 8;
							B1.Y		= A1.Y;
							C.X			= B1.X;
							C.Y			= A1.Y + 8;

							D1.X		= A1.X;
							D1.Y		= C.Y;


							A1.X		+= vv;
							A1.Y		+= vv;

							B1.X		-= vv;
							B1.Y		+= vv;
							C.X			-= vv;
							C.Y			-= vv;
							D1.X		+= vv;
							D1.Y		-= vv;

							A1.X		+= 64;
							A1.Y		+= 64;
							B1.X		+= 64;
							B1.Y		+= 64;
							C.X			+= 64;
							C.Y			+= 64;
							D1.X		+= 64;
							D1.Y		+= 64;

							A1.X		*= mScale;
							A1.Y		*= mScale;
							B1.X		*= mScale;
							B1.Y		*= mScale;
							C.X			*= mScale;
							C.Y			*= mScale;
							D1.X		*= mScale;
							D1.Y		*= mScale;

							PointF[] Points		= { A1, B1, C, D1 };

							if	(deploy==1)	e.Graphics.FillPolygon( deploysidebrush, Points);
							else if	(deploy==2)	e.Graphics.FillPolygon( deploybrush, Points);
						}
					}
				}

				// Draw user information

				Font	font	= new Font("Arial", 16);
				SolidBrush	solidBrush	= new SolidBrush(Color.Black);
				e.Graphics.DrawString( "Enemy Side: "+CEditor.mInstance.mScenarioDialog.GetEnemySide(), font, solidBrush, 0, 0);

				font.Dispose();
				solidBrush.Dispose();
				redbrush.Dispose();
				deploysidebrush.Dispose();
				deploybrush.Dispose();
				gridpen.Dispose();
			}
        }

		/// <summary>
		/// A left press on a waypoint sets mDragChecking, moving past the threshold turns it into
		/// mDragging, and a release or leaving the control clears both. mDragCheckSquad and
		/// mDragCheckWay hold the pressed waypoint, or -1 when none was hit.
		/// </summary>
		int	mLastDownX,mLastDownY;
		bool	mDragging;
		bool	mDragChecking;
		bool	mDragAlreadySelected;
		int		mDragX,mDragY;
		int		mDragCheckSquad,mDragCheckWay;

        private void UserControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
			mLastDownX	= e.X;
			mLastDownY	= e.Y;
			if	(e.Button==MouseButtons.Left)
			{
				if	(CEditor.mShowDeploy==false)
				{
					int x	= e.X;
					int y	= e.Y;
					int i;

					x	= Convert.ToInt32(x/mScale);
					y	= Convert.ToInt32(y/mScale);
					bool	already	= false;
					Rectangle	r	= new Rectangle();

					mDragCheckSquad	= -1;
					mDragCheckWay	= -1;

					// Hit-tests every waypoint with its squad's first-formation rectangle placed
					// at that waypoint; only the first hit (lowest squad index, then lowest
					// waypoint index) is selected and becomes the drag candidate.
					for	(i=0;i<CEditor.mSquadList.GetLength(0);i++)
					{
						for	(int j=0;j<CEditor.mSquadList[i].mWaypoints.GetLength(0);j++)
						{

							r	= CEditor.mSideData.CalcFormationSize(CEditor.mSquadList[i].mWaypoints[0].mFormation,CEditor.mSquadList[i].mMen);

							r.X	+= CEditor.mSquadList[i].mWaypoints[j].mX;
							r.Y	+= CEditor.mSquadList[i].mWaypoints[j].mY;
							if	(r.Contains( x,y)==true)
							{
								if	(already==false)
								{
									already	= true;

									mDragAlreadySelected	= CEditor.mSquadList[i].mWaypoints[j].mSelected;
									CEditor.mSquadList[i].mWaypoints[j].mSelected	= true;
									CEditor.mInstance.SelectSquad( i);

									mDragX	= e.X;
									mDragY	= e.Y;
									mDragChecking	= true;
									mDragCheckSquad	= i;
									mDragCheckWay	= j;
								}
							}
							// Every waypoint records the cursor's offset from its top-left, so a
							// drag moves each selected waypoint by the same amount: a cursor at
							// (300,200) over a waypoint at (280,190) stores (20,10), and MouseMove
							// then sets mX to x-20.
							CEditor.mSquadList[i].mWaypoints[j].mDragX	= x - r.X;
							CEditor.mSquadList[i].mWaypoints[j].mDragY	= y - r.Y;
						}
					}
				}
				else
				{
					int x	= e.X;
					int y	= e.Y;
					int deploy;

					x	= Convert.ToInt32(x/mScale);
					y	= Convert.ToInt32(y/mScale);
					x	-= 64;
					y	-= 64;
					// Map pixels to tile indices, rounded down so that clicks left of or above the
					// grid give negative tiles; IsValidTile below rejects clicks outside the grid.
					x	= (int)Math.Floor(x/8.0);
					y	= (int)Math.Floor(y/8.0);

					if	(CEditor.IsValidTile( x,y)==false)	return;

					deploy	= CEditor.mBattleMap.mDeployment[x+(y*CEditor.GetOrderTileWidth())];

					// A left click toggles a tile between 0 and 1; a tile holding 2 is cleared.
					if	(deploy==0)	deploy = 1;
					else	deploy	= 0;

					CEditor.mBattleMap.mDeployment[x+(y*CEditor.GetOrderTileWidth())]	= deploy;
				}
			}
			if	(e.Button==MouseButtons.Right)
			{
				if	(CEditor.mShowDeploy==false)
				{
					int x = e.X;
					int y = e.Y;
					int i;

					x	= Convert.ToInt32(x/mScale);
					y	= Convert.ToInt32(y/mScale);
					x	-= 64;
					y	-= 64;
					// Integer division truncates toward zero, so a click up to 7 map pixels left
					// of or above the grid still maps to tile 0; Limit then clamps the position.
					x	/= 8;
					y	/= 8;

					for	(i=0;i<CEditor.mSquadList.GetLength(0);i++)
					{
						// A right click appends a waypoint, snapped to the clicked tile and kept
						// inside the border by Limit, to every squad whose first waypoint is selected.
						if	((CEditor.mSquadList[i].mWaypoints[0].mSelected==true)&&(CEditor.mSquadList[i].AddWaypoint()==true))
						{
							int	s	= CEditor.mSquadList[i].mWaypoints.GetLength(0);
							s--;
							CEditor.mSquadList[i].mWaypoints[s].mX	= x*8 + 64;
							CEditor.mSquadList[i].mWaypoints[s].mY	= y*8 + 64;
							Limit( ref CEditor.mSquadList[i].mWaypoints[s],CEditor.mSquadList[i].mMen);
						}
					}
				}
				else
				{
					// Tiles with value 2 can only be edited on skirmish maps; a right click
					// toggles between 0 and 2, and a tile holding 1 is cleared.
					if	(CEditor.mInstance.mSkirmishMap==false)	return;
					int x = e.X;
					int y = e.Y;
					int deploy;

					x	= Convert.ToInt32(x/mScale);
					y	= Convert.ToInt32(y/mScale);
					x	-= 64;
					y	-= 64;
					x	= (int)Math.Floor(x/8.0);
					y	= (int)Math.Floor(y/8.0);

					if	(CEditor.IsValidTile( x,y)==false)	return;

					deploy	= CEditor.mBattleMap.mDeployment[x+(y*CEditor.GetOrderTileWidth())];

					if	(deploy==0)	deploy = 2;
					else	deploy	= 0;

					CEditor.mBattleMap.mDeployment[x+(y*CEditor.GetOrderTileWidth())]	= deploy;
				}
			}
        }

		// Takes a vector where Y is positive down
		// returns angle in degrees clock wise.
		public float	GetDirectionFromVector( PointF vector)
		{
			double	angle;

			// Expects a unit vector: Asin gives -90 to 90 from Y alone, and a Y beyond 1 in size
			// gives NaN. A negative X mirrors the angle to 180-angle, and negative results wrap by
			// 360, so (0,-1) gives 270 and (-1,0) gives 180.
			angle	= Math.Asin(vector.Y);
			angle	= angle*180/(Math.PI);

			if	(vector.X<0)
			{
				angle	= 180-angle;
			}

			if	(angle<0)	angle += 360;

			return((float)angle);
		}

		private void UserControl1_Load(object sender, System.EventArgs e)
		{

		}

		bool	mClear;
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// The framework's background erase runs only when mClear is set, which happens once
			// after each resize.
			if	(mClear	== true)
			{
				base.OnPaintBackground	(pevent);
			}
			mClear	= false;
		}

		public void UserControl1_Resize(object sender, System.EventArgs e)
		{
			float	scaleX	= 1;
			float	scaleY	= 1;

			float	scale	= 1;

			if	((CEditor.mBattleMap!=null)&&(CEditor.mBattleMap.mWidth!=0)&&(CEditor.mBattleMap.mHeight!=0))
			{
				scaleX	= (float)ClientSize.Width / CEditor.mBattleMap.mWidth;
				scaleY	= (float)ClientSize.Height / CEditor.mBattleMap.mHeight;


				// Uses the smaller axis scale so the whole map fits with its aspect ratio kept: a
				// 1600x1600 map in an 800x600 client area gives 0.375. With no map, or a zero map
				// size, the scale stays 1.
				if	(scaleY<scaleX)	scaleX	= scaleY;

				scale	= scaleX;
			}

			mScale	= scale;
			// Requests the erase in OnPaintBackground for the repaint that Refresh triggers.
			mClear	= true;
			Refresh();
		}

		private void UserControl1_MouseUp(object sender, MouseEventArgs e)
		{
			// A left click without a drag and without Ctrl leaves only the clicked waypoint selected;
			// a miss clears every selection. A right click keeps the selection.
			if	((e.Button==MouseButtons.Left)&&(mDragging==false)&&(CEditor.IsKeyDown((int)Keys.ControlKey)==false))
			{
				for	(int i=0;i<CEditor.mSquadList.GetLength(0);i++)
				{
					for	(int j=0;j<CEditor.mSquadList[i].mWaypoints.GetLength(0);j++)
					{
						CEditor.mSquadList[i].mWaypoints[j].mSelected	= (mDragCheckSquad==i)&&(mDragCheckWay==j);
					}
				}
			}
			// Every button release ends any drag or pending drag.
			mDragging		= false;
			mDragChecking	= false;
		}

		private void UserControl1_MouseLeave(object sender, System.EventArgs e)
		{
			// Leaving the control ends the drag, so waypoints do not move when the cursor comes
			// back in.
			mDragging		= false;
			mDragChecking	= false;
		}

		public void Limit( ref CWaypoint way, int men)
		{
			Rectangle	s	= CEditor.mSideData.CalcFormationSize( way.mFormation, men);

			// Clamps the top-left so the formation rectangle stays inside the 64-pixel border,
			// then snaps down to a multiple of 8. On a 1024-wide map, a 100-wide formation at mX
			// 950 becomes 860 and then 856; because 64 is a multiple of 8, snapping never pushes
			// it past the left border.
			if	(way.mX<64)	way.mX	= 64;
			if	(way.mX + s.Width>CEditor.mBattleMap.mWidth-64)	way.mX	= (CEditor.mBattleMap.mWidth-64)-s.Width;

			if	(way.mY<64)	way.mY	= 64;
			if	(way.mY + s.Height>CEditor.mBattleMap.mHeight-64)	way.mY	= (CEditor.mBattleMap.mHeight-64)-s.Height;


			way.mX	= (way.mX/8)*8;
			way.mY	= (way.mY/8)*8;
		}

		/// <summary>
		/// Takes screen coordinates, hit-tests only each squad's first waypoint, and returns the
		/// lowest matching squad index, or -1 if none matches.
		/// </summary>
		private int	FindSquadAtPoint( int x, int y)
		{
			x	= Convert.ToInt32(x/mScale);
			y	= Convert.ToInt32(y/mScale);

			for	(int i=0;i<CEditor.mSquadList.GetLength(0);i++)
			{
				Rectangle	r	= CEditor.mSideData.CalcFormationSize(CEditor.mSquadList[i].mWaypoints[0].mFormation,CEditor.mSquadList[i].mMen);

				r.X	+= CEditor.mSquadList[i].mWaypoints[0].mX;
				r.Y	+= CEditor.mSquadList[i].mWaypoints[0].mY;
				if	(r.Contains(x,y)==true)
				{
					return(i);
				}
			}
			return(-1);
		}

		Point	mMouse;

		private void UserControl1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int x, y,i,j;
			mMouse.X	= e.X;
			mMouse.Y	= e.Y;
			x	= e.X;
			y	= e.Y;

			x	= Convert.ToInt32(x/mScale);
			y	= Convert.ToInt32(y/mScale);

			if	(mDragChecking==true)
			{
				// A press becomes a drag once the cursor moves more than 10 screen pixels on
				// either axis; if the drag starts on an unselected waypoint without Ctrl held, the
				// selection first narrows to that waypoint.
				if	(Math.Abs(e.X-mDragX)>10 || Math.Abs(e.Y-mDragY)>10)
				{
					mDragging	= true;
					mDragChecking	= false;
					if	((mDragAlreadySelected==false)&&(CEditor.IsKeyDown((int)Keys.ControlKey)==false))
					{
						for	(i=0;i<CEditor.mSquadList.GetLength(0);i++)
						{
							for	(j=0;j<CEditor.mSquadList[i].mWaypoints.GetLength(0);j++)
							{
								CEditor.mSquadList[i].mWaypoints[j].mSelected	= (mDragCheckSquad==i)&&(mDragCheckWay==j);
							}
						}
					}
				}
 			}
			if	(mDragging==true)
			{
				for	(i=0;i<CEditor.mSquadList.GetLength(0);i++)
				{
					for	(j=0;j<CEditor.mSquadList[i].mWaypoints.GetLength(0);j++)
					{
						if	(CEditor.mSquadList[i].mWaypoints[j].mSelected==true)
						{
							// Each selected waypoint follows the cursor minus the offset recorded
							// at the press, and is then clamped and snapped by Limit.
							CEditor.mSquadList[i].mWaypoints[j].mX	= x - CEditor.mSquadList[i].mWaypoints[j].mDragX;
							CEditor.mSquadList[i].mWaypoints[j].mY	= y - CEditor.mSquadList[i].mWaypoints[j].mDragY;

							Limit( ref CEditor.mSquadList[i].mWaypoints[j],CEditor.mSquadList[i].mMen);
						}
					}
				}
			}

			string	tooltip	= "";

			i	= FindSquadAtPoint( e.X,e.Y);
			if	(i!=-1)
			{
				// The tooltip names the squad whose first waypoint is under the cursor, looked up
				// as IDS_SQUADNAME plus its mNameID, and adds the tile coordinates when the cursor
				// is inside the grid.
				tooltip = "("+i+") "+CEditor.mStringStore.GetString("IDS_SQUADNAME"+CEditor.mSquadList[i].mNameID)+"\n";

			}

			x	-= 64;
			y	-= 64;
			x	= (int)Math.Floor(x/8.0);
			y	= (int)Math.Floor(y/8.0);

			if	((x>=0)&&(y>=0)&&(x<CEditor.GetOrderTileWidth())&&(y<CEditor.GetOrderTileHeight()))
			{
				tooltip	+= "["+x+", "+y+"]";
			}

			// Setting the tooltip only when it changes avoids reassigning the same text on every
			// mouse move.
			if	(CEditor.mTooltip.GetToolTip(this)!=tooltip)
			{
				CEditor.mTooltip.SetToolTip( this, tooltip);
			}

			// Repaints on every move so that dragged waypoints are redrawn.
			Invalidate();
		}

		private void UserControl1_Resize_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Layout events run the same scale calculation as Resize.
			UserControl1_Resize(sender, e);
		}
	}
}
