using System;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Chess
{
	public partial class MyForm : Form
	{
		private Container components;
		private PictureBox pictureBox1;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem ゲームGToolStripMenuItem;
		private ToolStripMenuItem 先手AToolStripMenuItem;
		private ToolStripMenuItem 後手BToolStripMenuItem;
		private ToolStripMenuItem 終了XToolStripMenuItem;
		private ToolStripMenuItem 盤面逆転TToolStripMenuItem;
		private ToolStripMenuItem 先手CToolStripMenuItem;
		private ToolStripMenuItem 後手DToolStripMenuItem;
		private ToolStripMenuItem 詰めチェスPToolStripMenuItem;
		private ToolStripMenuItem 入力IToolStripMenuItem;
		private ToolStripMenuItem 解くLToolStripMenuItem;
		private ToolStripMenuItem その他QToolStripMenuItem;
		private Image Image01;
		private Image Image02;
		private Image Image03;
		private Image Image04;
		private Image Image05;
		private Image Image06;
		private Image Image07;
		private Image Image11;
		private Image Image12;
		private Image Image13;
		private Image Image14;
		private Image Image15;
		private Image Image16;
		private Image Image17;
		private Image ImageRed;
		private Image ImageBlue;
		private Image ImageWpromote;
		private Image ImageBpromote;
		private Image ImageSolve;
		private Point ulCorner;
		private bool Standard;
		private bool SolvePut;
		private int sx;
		private int sy;
		private int tx;
		private int ty;
		private bool bMouseClick;
		private int from_x;
		private int from_y;
		private int to_x;
		private int to_y;
		private int SELForENEMY;
		private bool promotion;
		private byte SolvePiece;
		private bool bSolve;
		private int SolveDepth;
		private int sI;

		/// <summary>
		/// Base disposal runs in the finally block, so it still happens if disposing the components
		/// throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool A_0)
		{
			try
			{
				if (A_0)
				{
					this.DisposeComponents();
				}
			}
			finally
			{
				base.Dispose(A_0);
			}
		}

		private void DisposeComponents()
		{
			// The container is read once into a local, and disposal is skipped when no components
			// were ever added.
			Container container = this.components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
			}
		}

		/// <summary>
		/// The piece images are loaded before the controls exist, so they are ready by the time
		/// pictureBox1 first raises Paint.
		/// </summary>
		public MyForm()
		{
			// The paths are relative, so they resolve against the current working directory, not
			// the executable's folder. A missing file makes Image.FromFile throw, and the form is
			// never created.
			this.Image01 = Image.FromFile("Graphics\\01.png");
			this.Image02 = Image.FromFile("Graphics\\02.png");
			this.Image03 = Image.FromFile("Graphics\\03.png");
			this.Image04 = Image.FromFile("Graphics\\04.png");
			this.Image05 = Image.FromFile("Graphics\\05.png");
			this.Image06 = Image.FromFile("Graphics\\06.png");
			this.Image07 = Image.FromFile("Graphics\\07.png");
			this.Image11 = Image.FromFile("Graphics\\11.png");
			this.Image12 = Image.FromFile("Graphics\\12.png");
			this.Image13 = Image.FromFile("Graphics\\13.png");
			this.Image14 = Image.FromFile("Graphics\\14.png");
			this.Image15 = Image.FromFile("Graphics\\15.png");
			this.Image16 = Image.FromFile("Graphics\\16.png");
			this.Image17 = Image.FromFile("Graphics\\17.png");
			this.ImageRed = Image.FromFile("Graphics\\red.png");
			this.ImageBlue = Image.FromFile("Graphics\\blue.png");
			this.ImageWpromote = Image.FromFile("Graphics\\Wpromote.png");
			this.ImageBpromote = Image.FromFile("Graphics\\Bpromote.png");
			this.ImageSolve = Image.FromFile("Graphics\\Solve.png");
			// The flag stays false if InitializeComponent throws, so the finally block disposes
			// the half-built form before the exception leaves the constructor.
			bool flag = false;
			try
			{
				this.InitializeComponent();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MyForm));
			this.pictureBox1 = new PictureBox();
			this.menuStrip1 = new MenuStrip();
			this.ゲームGToolStripMenuItem = new ToolStripMenuItem();
			this.先手AToolStripMenuItem = new ToolStripMenuItem();
			this.後手BToolStripMenuItem = new ToolStripMenuItem();
			this.終了XToolStripMenuItem = new ToolStripMenuItem();
			this.盤面逆転TToolStripMenuItem = new ToolStripMenuItem();
			this.先手CToolStripMenuItem = new ToolStripMenuItem();
			this.後手DToolStripMenuItem = new ToolStripMenuItem();
			this.詰めチェスPToolStripMenuItem = new ToolStripMenuItem();
			this.入力IToolStripMenuItem = new ToolStripMenuItem();
			this.解くLToolStripMenuItem = new ToolStripMenuItem();
			this.その他QToolStripMenuItem = new ToolStripMenuItem();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			this.menuStrip1.SuspendLayout();
			base.SuspendLayout();
			this.pictureBox1.Image = (Image)componentResourceManager.GetObject("pictureBox1.Image");
			this.pictureBox1.Location = new Point(48, 48);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(480, 384);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.MouseClick += new MouseEventHandler(this.pictureBox1_MouseClick);
			this.menuStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.ゲームGToolStripMenuItem,
				this.盤面逆転TToolStripMenuItem,
				this.詰めチェスPToolStripMenuItem,
				this.その他QToolStripMenuItem
			});
			this.menuStrip1.Location = new Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new Size(784, 24);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			this.ゲームGToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.先手AToolStripMenuItem,
				this.後手BToolStripMenuItem,
				this.終了XToolStripMenuItem
			});
			this.ゲームGToolStripMenuItem.Name = "ゲームGToolStripMenuItem";
			this.ゲームGToolStripMenuItem.Size = new Size(62, 20);
			this.ゲームGToolStripMenuItem.Text = "ゲーム(&G)";
			this.先手AToolStripMenuItem.Name = "先手AToolStripMenuItem";
			this.先手AToolStripMenuItem.Size = new Size(114, 22);
			this.先手AToolStripMenuItem.Text = "先手(&A)";
			this.先手AToolStripMenuItem.Click += new EventHandler(this.先手AToolStripMenuItem_Click);
			this.後手BToolStripMenuItem.Name = "後手BToolStripMenuItem";
			this.後手BToolStripMenuItem.Size = new Size(114, 22);
			this.後手BToolStripMenuItem.Text = "後手(&B)";
			this.後手BToolStripMenuItem.Click += new EventHandler(this.後手BToolStripMenuItem_Click);
			this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
			this.終了XToolStripMenuItem.Size = new Size(114, 22);
			this.終了XToolStripMenuItem.Text = "終了(&X)";
			this.終了XToolStripMenuItem.Click += new EventHandler(this.終了XToolStripMenuItem_Click);
			this.盤面逆転TToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.先手CToolStripMenuItem,
				this.後手DToolStripMenuItem
			});
			this.盤面逆転TToolStripMenuItem.Name = "盤面逆転TToolStripMenuItem";
			this.盤面逆転TToolStripMenuItem.Size = new Size(81, 20);
			this.盤面逆転TToolStripMenuItem.Text = "盤面逆転(&T)";
			this.先手CToolStripMenuItem.Name = "先手CToolStripMenuItem";
			this.先手CToolStripMenuItem.Size = new Size(114, 22);
			this.先手CToolStripMenuItem.Text = "先手(&C)";
			this.先手CToolStripMenuItem.Click += new EventHandler(this.先手CToolStripMenuItem_Click);
			this.後手DToolStripMenuItem.Name = "後手DToolStripMenuItem";
			this.後手DToolStripMenuItem.Size = new Size(114, 22);
			this.後手DToolStripMenuItem.Text = "後手(&D)";
			this.後手DToolStripMenuItem.Click += new EventHandler(this.後手DToolStripMenuItem_Click);
			this.詰めチェスPToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.入力IToolStripMenuItem,
				this.解くLToolStripMenuItem
			});
			this.詰めチェスPToolStripMenuItem.Name = "詰めチェスPToolStripMenuItem";
			this.詰めチェスPToolStripMenuItem.Size = new Size(81, 20);
			this.詰めチェスPToolStripMenuItem.Text = "詰めチェス(&P)";
			this.入力IToolStripMenuItem.Name = "入力IToolStripMenuItem";
			this.入力IToolStripMenuItem.Size = new Size(180, 22);
			this.入力IToolStripMenuItem.Text = "入力(&I)";
			this.入力IToolStripMenuItem.Click += new EventHandler(this.入力IToolStripMenuItem_Click);
			this.解くLToolStripMenuItem.Name = "解くLToolStripMenuItem";
			this.解くLToolStripMenuItem.Size = new Size(180, 22);
			this.解くLToolStripMenuItem.Text = "解く(&L)";
			this.解くLToolStripMenuItem.Click += new EventHandler(this.解くLToolStripMenuItem_Click);
			this.その他QToolStripMenuItem.Name = "その他QToolStripMenuItem";
			this.その他QToolStripMenuItem.Size = new Size(67, 20);
			this.その他QToolStripMenuItem.Text = "その他(&Q)";
			this.その他QToolStripMenuItem.Click += new EventHandler(this.その他QToolStripMenuItem_Click);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Lime;
			base.ClientSize = new Size(784, 561);
			base.Controls.Add(this.pictureBox1);
			base.Controls.Add(this.menuStrip1);
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MainMenuStrip = this.menuStrip1;
			base.Name = "MyForm";
			this.Text = "Chess Ver 5.00";
			((ISupportInitialize)this.pictureBox1).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void 終了XToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Close goes through the normal form closing path, and that path ends in
			// Dispose(true).
			base.Close();
		}

		private void その他QToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MessageBox.Show("SYDENEX", "2019/07/10");
		}
	}
}
