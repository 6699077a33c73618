/*
 * Edits the MPERIOD table of a dataset passed in by the caller: a grid lists the recurring
 * purchase entries, and the controls beside it edit the selected entry's item and schedule. The
 * constructor points two DataViews at that dataset, so edits land in the caller's data rather than
 * in the designer-created dsList. On load, the CurrencyManager for dvList raises CurrentChanged on
 * each row move, and CopyEdit then copies the current row into the controls. Insert and update
 * both run chkParam and then setDRV, which writes the controls back into a row. A schedule is
 * weekly (day flags in NWEEK), monthly (NDAY) or yearly (NMONTH and NDAY).
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace shpgmemo
{
	/// <summary>
	/// frmPeriod の概要の説明です。
	/// </summary>
	public class frmPeriod : System.Windows.Forms.Form
	{
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox cmbItem;
    private System.Windows.Forms.RadioButton rbWeek;
    private System.Windows.Forms.CheckBox ckSun;
    private System.Windows.Forms.CheckBox ckMon;
    private System.Windows.Forms.CheckBox ckTue;
    private System.Windows.Forms.CheckBox ckWed;
    private System.Windows.Forms.CheckBox ckThu;
    private System.Windows.Forms.CheckBox ckFri;
    private System.Windows.Forms.CheckBox ckSat;
    private System.Windows.Forms.RadioButton rbMonth;
    private System.Windows.Forms.ComboBox cmbMDay;
    private System.Windows.Forms.RadioButton rbYear;
    private System.Windows.Forms.ComboBox cmbYMonth;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox cmbYDay;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.DataGrid dgList;
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.Button btnUpdate;
    private System.Windows.Forms.Button btnInsert;
    private dsList dsList1;
    private System.Windows.Forms.HelpProvider hlpPeriod;
    private System.Data.DataView dvList;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
    private System.Data.DataView dvGoods;
    private System.Windows.Forms.GroupBox grpWeek;
    private System.Windows.Forms.GroupBox grpMonth;
    private System.Windows.Forms.GroupBox grpYear;
    private System.Windows.Forms.StatusBar sbPeriod;
    private System.Windows.Forms.StatusBarPanel sbPanel1;
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
		private System.ComponentModel.Container components = null;
    
    private CommCls cCom;

    // 現在までの位置を保存する。
    private CurrencyManager cm;

		public frmPeriod(dsList ds,CommCls com)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
      // Replaces the designer-created dataset with the caller's, before the views are pointed at
      // its tables.
      dsList1 = ds;
      cCom = com;
      dvGoods.Table = dsList1.Tables["MGOODS"];
      dvGoods.Sort = "NSORT,CGOODS";
      dvList.Table = dsList1.Tables["MPERIOD"];
      dvList.Sort = "NSORT,NID";

      // 日、月のコンボボックスを初期化しておく。
      cmbMDay.SelectedIndex = 0;
      // Index 0 is "01", so a new entry defaults to day 1 and month 1.
      cmbYDay.SelectedIndex = 0;
      cmbYMonth.SelectedIndex = 0;
      // The designer leaves all three groups disabled; checking rbWeek fires
      // rbWeek_CheckedChanged, which enables grpWeek.
      rbWeek.Checked = true;
    }

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPeriod));
      this.label1 = new System.Windows.Forms.Label();
      this.cmbItem = new System.Windows.Forms.ComboBox();
      this.dvGoods = new System.Data.DataView();
      this.rbWeek = new System.Windows.Forms.RadioButton();
      this.ckSun = new System.Windows.Forms.CheckBox();
      this.ckMon = new System.Windows.Forms.CheckBox();
      this.ckTue = new System.Windows.Forms.CheckBox();
      this.ckWed = new System.Windows.Forms.CheckBox();
      this.ckThu = new System.Windows.Forms.CheckBox();
      this.ckFri = new System.Windows.Forms.CheckBox();
      this.ckSat = new System.Windows.Forms.CheckBox();
      this.rbMonth = new System.Windows.Forms.RadioButton();
      this.cmbMDay = new System.Windows.Forms.ComboBox();
      this.rbYear = new System.Windows.Forms.RadioButton();
      this.cmbYMonth = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.cmbYDay = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.dgList = new System.Windows.Forms.DataGrid();
      this.dvList = new System.Data.DataView();
      this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
      this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
      this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnUpdate = new System.Windows.Forms.Button();
      this.btnInsert = new System.Windows.Forms.Button();
      this.dsList1 = new shpgmemo.dsList();
      this.hlpPeriod = new System.Windows.Forms.HelpProvider();
      this.grpWeek = new System.Windows.Forms.GroupBox();
      this.grpMonth = new System.Windows.Forms.GroupBox();
      this.grpYear = new System.Windows.Forms.GroupBox();
      this.sbPeriod = new System.Windows.Forms.StatusBar();
      this.sbPanel1 = new System.Windows.Forms.StatusBarPanel();
      ((System.ComponentModel.ISupportInitialize)(this.dvGoods)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dvList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dsList1)).BeginInit();
      this.grpWeek.SuspendLayout();
      this.grpMonth.SuspendLayout();
      this.grpYear.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.sbPanel1)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(4, 4);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(34, 18);
      this.label1.TabIndex = 0;
      this.label1.Text = "品目";
      // 
      // cmbItem
      // 
      this.cmbItem.DataSource = this.dvGoods;
      this.cmbItem.DisplayMember = "CGOODS";
      this.cmbItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbItem.ImeMode = System.Windows.Forms.ImeMode.On;
      this.cmbItem.Location = new System.Drawing.Point(38, 2);
      this.cmbItem.MaxLength = 14;
      this.cmbItem.Name = "cmbItem";
      this.cmbItem.Size = new System.Drawing.Size(116, 21);
      this.cmbItem.TabIndex = 1;
      this.cmbItem.ValueMember = "CGOODS";
      // 
      // rbWeek
      // 
      this.rbWeek.Location = new System.Drawing.Point(4, 30);
      this.rbWeek.Name = "rbWeek";
      this.rbWeek.Size = new System.Drawing.Size(56, 18);
      this.rbWeek.TabIndex = 2;
      this.rbWeek.Text = "毎週";
      this.rbWeek.CheckedChanged += new System.EventHandler(this.rbWeek_CheckedChanged);
      // 
      // ckSun
      // 
      this.ckSun.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckSun.ForeColor = System.Drawing.Color.Red;
      this.ckSun.Location = new System.Drawing.Point(5, 17);
      this.ckSun.Name = "ckSun";
      this.ckSun.Size = new System.Drawing.Size(22, 32);
      this.ckSun.TabIndex = 3;
      this.ckSun.Text = "日";
      this.ckSun.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // ckMon
      // 
      this.ckMon.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckMon.Location = new System.Drawing.Point(27, 17);
      this.ckMon.Name = "ckMon";
      this.ckMon.Size = new System.Drawing.Size(22, 32);
      this.ckMon.TabIndex = 4;
      this.ckMon.Text = "月";
      this.ckMon.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // ckTue
      // 
      this.ckTue.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckTue.Location = new System.Drawing.Point(49, 17);
      this.ckTue.Name = "ckTue";
      this.ckTue.Size = new System.Drawing.Size(22, 32);
      this.ckTue.TabIndex = 5;
      this.ckTue.Text = "火";
      this.ckTue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // ckWed
      // 
      this.ckWed.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckWed.Location = new System.Drawing.Point(71, 17);
      this.ckWed.Name = "ckWed";
      this.ckWed.Size = new System.Drawing.Size(22, 32);
      this.ckWed.TabIndex = 6;
      this.ckWed.Text = "水";
      this.ckWed.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // ckThu
      // 
      this.ckThu.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckThu.Location = new System.Drawing.Point(93, 17);
      this.ckThu.Name = "ckThu";
      this.ckThu.Size = new System.Drawing.Size(22, 32);
      this.ckThu.TabIndex = 7;
      this.ckThu.Text = "木";
      this.ckThu.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // ckFri
      // 
      this.ckFri.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckFri.Location = new System.Drawing.Point(115, 17);
      this.ckFri.Name = "ckFri";
      this.ckFri.Size = new System.Drawing.Size(22, 32);
      this.ckFri.TabIndex = 8;
      this.ckFri.Text = "金";
      this.ckFri.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // ckSat
      // 
      this.ckSat.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
      this.ckSat.ForeColor = System.Drawing.Color.Blue;
      this.ckSat.Location = new System.Drawing.Point(137, 17);
      this.ckSat.Name = "ckSat";
      this.ckSat.Size = new System.Drawing.Size(22, 32);
      this.ckSat.TabIndex = 9;
      this.ckSat.Text = "土";
      this.ckSat.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // rbMonth
      // 
      this.rbMonth.Location = new System.Drawing.Point(4, 94);
      this.rbMonth.Name = "rbMonth";
      this.rbMonth.Size = new System.Drawing.Size(56, 18);
      this.rbMonth.TabIndex = 10;
      this.rbMonth.Text = "毎月";
      this.rbMonth.CheckedChanged += new System.EventHandler(this.rbMonth_CheckedChanged);
      // 
      // cmbMDay
      // 
      this.cmbMDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbMDay.Items.AddRange(new object[] {
                                                 "01",
                                                 "02",
                                                 "03",
                                                 "04",
                                                 "05",
                                                 "06",
                                                 "07",
                                                 "08",
                                                 "09",
                                                 "10",
                                                 "11",
                                                 "12",
                                                 "13",
                                                 "14",
                                                 "15",
                                                 "16",
                                                 "17",
                                                 "18",
                                                 "19",
                                                 "20",
                                                 "21",
                                                 "22",
                                                 "23",
                                                 "24",
                                                 "25",
                                                 "26",
                                                 "27",
                                                 "28",
                                                 "29",
                                                 "30",
                                                 "31"});
      this.cmbMDay.Location = new System.Drawing.Point(6, 18);
      this.cmbMDay.Name = "cmbMDay";
      this.cmbMDay.Size = new System.Drawing.Size(48, 21);
      this.cmbMDay.TabIndex = 11;
      // 
      // rbYear
      // 
      this.rbYear.Location = new System.Drawing.Point(4, 148);
      this.rbYear.Name = "rbYear";
      this.rbYear.Size = new System.Drawing.Size(56, 18);
      this.rbYear.TabIndex = 12;
      this.rbYear.Text = "毎年";
      this.rbYear.CheckedChanged += new System.EventHandler(this.rbYear_CheckedChanged);
      // 
      // cmbYMonth
      // 
      this.cmbYMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbYMonth.Items.AddRange(new object[] {
                                                   "01",
                                                   "02",
                                                   "03",
                                                   "04",
                                                   "05",
                                                   "06",
                                                   "07",
                                                   "08",
                                                   "09",
                                                   "10",
                                                   "11",
                                                   "12"});
      this.cmbYMonth.Location = new System.Drawing.Point(6, 18);
      this.cmbYMonth.Name = "cmbYMonth";
      this.cmbYMonth.Size = new System.Drawing.Size(48, 21);
      this.cmbYMonth.TabIndex = 13;
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(52, 21);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(18, 20);
      this.label2.TabIndex = 14;
      this.label2.Text = "月";
      // 
      // cmbYDay
      // 
      this.cmbYDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbYDay.Items.AddRange(new object[] {
                                                 "01",
                                                 "02",
                                                 "03",
                                                 "04",
                                                 "05",
                                                 "06",
                                                 "07",
                                                 "08",
                                                 "09",
                                                 "10",
                                                 "11",
                                                 "12",
                                                 "13",
                                                 "14",
                                                 "15",
                                                 "16",
                                                 "17",
                                                 "18",
                                                 "19",
                                                 "20",
                                                 "21",
                                                 "22",
                                                 "23",
                                                 "24",
                                                 "25",
                                                 "26",
                                                 "27",
                                                 "28",
                                                 "29",
                                                 "30",
                                                 "31"});
      this.cmbYDay.Location = new System.Drawing.Point(70, 18);
      this.cmbYDay.Name = "cmbYDay";
      this.cmbYDay.Size = new System.Drawing.Size(48, 21);
      this.cmbYDay.TabIndex = 15;
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(118, 22);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(18, 20);
      this.label3.TabIndex = 16;
      this.label3.Text = "日";
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(54, 20);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(18, 20);
      this.label4.TabIndex = 17;
      this.label4.Text = "日";
      // 
      // dgList
      // 
      this.dgList.AllowSorting = false;
      this.dgList.AlternatingBackColor = System.Drawing.Color.Lavender;
      this.dgList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.dgList.BackColor = System.Drawing.Color.WhiteSmoke;
      this.dgList.BackgroundColor = System.Drawing.Color.LightGray;
      this.dgList.CaptionBackColor = System.Drawing.Color.LightSteelBlue;
      this.dgList.CaptionForeColor = System.Drawing.Color.MidnightBlue;
      this.dgList.CaptionText = "定期購入品目一覧";
      this.dgList.DataMember = "";
      this.dgList.DataSource = this.dvList;
      this.dgList.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
      this.dgList.ForeColor = System.Drawing.Color.MidnightBlue;
      this.dgList.GridLineColor = System.Drawing.Color.Gainsboro;
      this.dgList.HeaderBackColor = System.Drawing.Color.MidnightBlue;
      this.dgList.HeaderFont = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
      this.dgList.HeaderForeColor = System.Drawing.Color.WhiteSmoke;
      this.dgList.LinkColor = System.Drawing.Color.Teal;
      this.dgList.Location = new System.Drawing.Point(164, 28);
      this.dgList.Name = "dgList";
      this.dgList.ParentRowsBackColor = System.Drawing.Color.Gainsboro;
      this.dgList.ParentRowsForeColor = System.Drawing.Color.MidnightBlue;
      this.dgList.ReadOnly = true;
      this.dgList.SelectionBackColor = System.Drawing.Color.CadetBlue;
      this.dgList.SelectionForeColor = System.Drawing.Color.WhiteSmoke;
      this.dgList.Size = new System.Drawing.Size(193, 172);
      this.dgList.TabIndex = 18;
      this.dgList.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                       this.dataGridTableStyle1});
      // 
      // dataGridTableStyle1
      // 
      this.dataGridTableStyle1.DataGrid = this.dgList;
      this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                          this.dataGridTextBoxColumn1,
                                                                                                          this.dataGridTextBoxColumn2});
      this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dataGridTableStyle1.MappingName = "MPERIOD";
      // 
      // dataGridTextBoxColumn1
      // 
      this.dataGridTextBoxColumn1.Format = "";
      this.dataGridTextBoxColumn1.FormatInfo = null;
      this.dataGridTextBoxColumn1.HeaderText = "ID";
      this.dataGridTextBoxColumn1.MappingName = "NID";
      this.dataGridTextBoxColumn1.Width = 0;
      // 
      // dataGridTextBoxColumn2
      // 
      this.dataGridTextBoxColumn2.Format = "";
      this.dataGridTextBoxColumn2.FormatInfo = null;
      this.dataGridTextBoxColumn2.HeaderText = "品目";
      this.dataGridTextBoxColumn2.MappingName = "CGOODS";
      this.dataGridTextBoxColumn2.Width = 110;
      // 
      // btnDelete
      // 
      this.btnDelete.Location = new System.Drawing.Point(306, 2);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(51, 24);
      this.btnDelete.TabIndex = 21;
      this.btnDelete.TabStop = false;
      this.btnDelete.Text = "削除";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnUpdate
      // 
      this.btnUpdate.Location = new System.Drawing.Point(246, 2);
      this.btnUpdate.Name = "btnUpdate";
      this.btnUpdate.Size = new System.Drawing.Size(55, 24);
      this.btnUpdate.TabIndex = 20;
      this.btnUpdate.Text = "更新";
      this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
      // 
      // btnInsert
      // 
      this.btnInsert.Location = new System.Drawing.Point(166, 2);
      this.btnInsert.Name = "btnInsert";
      this.btnInsert.Size = new System.Drawing.Size(75, 24);
      this.btnInsert.TabIndex = 19;
      this.btnInsert.Text = "追加";
      this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
      // 
      // dsList1
      // 
      this.dsList1.DataSetName = "dsList";
      this.dsList1.Locale = new System.Globalization.CultureInfo("ja-JP");
      this.dsList1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
      // 
      // hlpPeriod
      // 
      this.hlpPeriod.HelpNamespace = "shpgmemo.chm";
      // 
      // grpWeek
      // 
      this.grpWeek.Controls.Add(this.ckTue);
      this.grpWeek.Controls.Add(this.ckWed);
      this.grpWeek.Controls.Add(this.ckThu);
      this.grpWeek.Controls.Add(this.ckFri);
      this.grpWeek.Controls.Add(this.ckSat);
      this.grpWeek.Controls.Add(this.ckSun);
      this.grpWeek.Controls.Add(this.ckMon);
      this.grpWeek.Enabled = false;
      this.grpWeek.Location = new System.Drawing.Point(0, 36);
      this.grpWeek.Name = "grpWeek";
      this.grpWeek.Size = new System.Drawing.Size(162, 54);
      this.grpWeek.TabIndex = 22;
      this.grpWeek.TabStop = false;
      // 
      // grpMonth
      // 
      this.grpMonth.Controls.Add(this.cmbMDay);
      this.grpMonth.Controls.Add(this.label4);
      this.grpMonth.Enabled = false;
      this.grpMonth.Location = new System.Drawing.Point(0, 100);
      this.grpMonth.Name = "grpMonth";
      this.grpMonth.Size = new System.Drawing.Size(162, 42);
      this.grpMonth.TabIndex = 23;
      this.grpMonth.TabStop = false;
      // 
      // grpYear
      // 
      this.grpYear.Controls.Add(this.cmbYMonth);
      this.grpYear.Controls.Add(this.cmbYDay);
      this.grpYear.Controls.Add(this.label3);
      this.grpYear.Controls.Add(this.label2);
      this.grpYear.Enabled = false;
      this.grpYear.Location = new System.Drawing.Point(0, 154);
      this.grpYear.Name = "grpYear";
      this.grpYear.Size = new System.Drawing.Size(162, 46);
      this.grpYear.TabIndex = 24;
      this.grpYear.TabStop = false;
      // 
      // sbPeriod
      // 
      this.sbPeriod.Location = new System.Drawing.Point(0, 201);
      this.sbPeriod.Name = "sbPeriod";
      this.sbPeriod.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                this.sbPanel1});
      this.sbPeriod.ShowPanels = true;
      this.sbPeriod.Size = new System.Drawing.Size(359, 22);
      this.sbPeriod.SizingGrip = false;
      this.sbPeriod.TabIndex = 25;
      // 
      // sbPanel1
      // 
      this.sbPanel1.Name = "sbPanel1";
      this.sbPanel1.Width = 1000;
      // 
      // frmPeriod
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(7, 13);
      this.ClientSize = new System.Drawing.Size(359, 223);
      this.Controls.Add(this.sbPeriod);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnUpdate);
      this.Controls.Add(this.btnInsert);
      this.Controls.Add(this.dgList);
      this.Controls.Add(this.rbYear);
      this.Controls.Add(this.rbMonth);
      this.Controls.Add(this.rbWeek);
      this.Controls.Add(this.cmbItem);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.grpWeek);
      this.Controls.Add(this.grpMonth);
      this.Controls.Add(this.grpYear);
      this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
      this.hlpPeriod.SetHelpKeyword(this, "_RESOURCE/hlp_pc.htm#period");
      this.hlpPeriod.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(360, 228);
      this.Name = "frmPeriod";
      this.hlpPeriod.SetShowHelp(this, true);
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "定期購入品目マスタ編集";
      this.Load += new System.EventHandler(this.frmPeriod_Load);
      ((System.ComponentModel.ISupportInitialize)(this.dvGoods)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dvList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dsList1)).EndInit();
      this.grpWeek.ResumeLayout(false);
      this.grpMonth.ResumeLayout(false);
      this.grpYear.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.sbPanel1)).EndInit();
      this.ResumeLayout(false);

    }
		#endregion

    private void frmPeriod_Load(object sender, System.EventArgs e)
    {
      // dgList is bound to dvList with an empty DataMember, so it shares this manager, and
      // selecting a grid row moves cm.
      cm = (CurrencyManager)BindingContext[dvList];
      cm.CurrentChanged += new EventHandler(cm_CurrentChanged);

      cCom.setGridView(dgList);
      // CurrentChanged is not raised for the row that is already current at load, so the controls
      // are filled once here.
      CopyEdit();
    }
    private void cm_CurrentChanged(object sender,EventArgs e)
    {
      CopyEdit();
    }

    private void CopyEdit()
    {
      // Position is -1 when the view is empty. IsNew rows, which exist between AddNew and setDRV's
      // EndEdit, are skipped so the controls keep the values being entered.
      if (cm.Position >= 0) {
        DataRowView drv = (DataRowView)cm.Current;
        if (!drv.IsNew) {
          try {
				    cmbItem.SelectedValue = drv["CGOODS"].ToString();
            // Any NTYPE other than TYP_WEEK or TYP_MONTH falls through to the yearly layout.
            switch (CommCls.ToInt(drv["NTYPE"])) {
              case CommCls.TYP_WEEK:	// 週
                grpWeek.Enabled = rbWeek.Checked = true;
                grpMonth.Enabled = grpYear.Enabled = false;

                ckSun.Checked = ckMon.Checked = ckTue.Checked = ckWed.Checked =
                  ckThu.Checked = ckFri.Checked = ckSat.Checked = false;
                int wf;
                // Each day's checkbox shows whether andB reports that day's W_ flag in wf.
                wf = CommCls.ToInt(drv["NWEEK"]);
                ckSun.Checked = CommCls.andB(wf,CommCls.W_SUN);
                ckMon.Checked = CommCls.andB(wf,CommCls.W_MON);
                ckTue.Checked = CommCls.andB(wf,CommCls.W_TUE);
                ckWed.Checked = CommCls.andB(wf,CommCls.W_WED);
                ckThu.Checked = CommCls.andB(wf,CommCls.W_THU);
                ckFri.Checked = CommCls.andB(wf,CommCls.W_FRI);
                ckSat.Checked = CommCls.andB(wf,CommCls.W_SAT);
                break;
              case CommCls.TYP_MONTH:	// 月
                grpMonth.Enabled = rbMonth.Checked = true;
                grpWeek.Enabled = grpYear.Enabled = false;
                // Stored days 1..31 map to indices 0..30, e.g. NDAY 15 gives index 14, the item
                // "15". An out-of-range value throws and is reported by the catch below.
                cmbMDay.SelectedIndex = CommCls.ToInt(drv["NDAY"])-1;
                break;
              default:	// year
                grpYear.Enabled = rbYear.Checked = true;
                grpWeek.Enabled = grpMonth.Enabled = false;
                cmbYMonth.SelectedIndex = CommCls.ToInt(drv["NMONTH"])-1;
                cmbYDay.SelectedIndex = CommCls.ToInt(drv["NDAY"])-1;
                break;
            }
          } 
          catch (Exception ex) {
            // The controls may already be partly updated when this message appears.
            MessageBox.Show("定期購入データの読込に失敗しました。\r\n" + ex.Message,
                            "エラー",MessageBoxButtons.OK,MessageBoxIcon.Error);
          }
        }
      }
    }

    /// <summary>
    /// Returns val when bflg is set, otherwise 0.
    /// </summary>
    private int iftrue(bool bflg,int val)
    {
      int ret = 0;
      if (bflg) {
        ret = val;
      }
      return ret;
    }

    /// <summary>
    /// Adds the flag of each checked day, e.g. Sun and Wed give W_SUN + W_WED. This mirrors the
    /// decoding in CopyEdit, and 0 means no day is checked, which chkParam rejects.
    /// </summary>
    private int getWeekFlg()
    {
      int ret = 0;
      ret += iftrue(ckSun.Checked,CommCls.W_SUN);
      ret += iftrue(ckMon.Checked,CommCls.W_MON);
      ret += iftrue(ckTue.Checked,CommCls.W_TUE);
      ret += iftrue(ckWed.Checked,CommCls.W_WED);
      ret += iftrue(ckThu.Checked,CommCls.W_THU);
      ret += iftrue(ckFri.Checked,CommCls.W_FRI);
      ret += iftrue(ckSat.Checked,CommCls.W_SAT);
      return ret;
    }
    /// <summary>
    /// Only the fields of the chosen type are written. Switching an entry from weekly to monthly
    /// leaves its old NWEEK in place. The +1 reverses CopyEdit's -1.
    /// </summary>
    private void setDRV(DataRowView r)
    {
      r["CGOODS"] = cmbItem.SelectedValue;
      if (rbWeek.Checked) {
        r["NTYPE"] = CommCls.TYP_WEEK;
        r["NWEEK"] = getWeekFlg();
      }
      else if (rbMonth.Checked) {
        r["NTYPE"] = CommCls.TYP_MONTH;
        r["NDAY"] = cmbMDay.SelectedIndex + 1;
      }
      else {
        r["NTYPE"] = CommCls.TYP_YEAR;
        r["NMONTH"] = cmbYMonth.SelectedIndex + 1;
        r["NDAY"] = cmbYDay.SelectedIndex + 1;
      }
      // Commits the edit; for a row from AddNew, this is when it joins the table and stops being
      // IsNew.
      r.EndEdit();
    }

    private void rbWeek_CheckedChanged(object sender, System.EventArgs e)
    {
      // Radio buttons in one container uncheck each other, so the previously checked button's
      // handler disables its own group.
      grpWeek.Enabled = rbWeek.Checked;
    }

    private void rbMonth_CheckedChanged(object sender, System.EventArgs e)
    {
      grpMonth.Enabled = rbMonth.Checked;
    }

    private void rbYear_CheckedChanged(object sender, System.EventArgs e)
    {
      grpYear.Enabled = rbYear.Checked;
    }

    // 画面下部にメッセージを表示する。
    private void msgPrint(string sMsg,bool berror)
    {
      sbPeriod.Panels[0].Text = sMsg;
      if (berror) {
        // The icon is read from the manifest resource "err.ico", looked up relative to the form
        // type's namespace.
        System.Drawing.Icon ico = new Icon(this.GetType(),"err.ico");
        sbPeriod.Panels[0].Icon = ico;
      }
      else {
        sbPeriod.Panels[0].Icon = null;
      }
    }
    private void msgClr()
    {
      sbPeriod.Panels[0].Text = "";
      sbPeriod.Panels[0].Icon = null;
    }

    // 入力パラメータチェック。
    private bool chkParam()
    {
      bool stat = false;
      string smsg = "";

      // Clearing first means a passing check leaves no stale error on screen.
      msgClr();
      // Only the first failing rule sets smsg, and only the active schedule type's fields are
      // checked.
      if (cmbItem.SelectedIndex < 0) {
        smsg = "品目を選択してください。";
      }
      else if (rbWeek.Checked) {
        if (getWeekFlg() == 0) {
          smsg = "１つ以上の曜日を指定する必要があります。";
        }
      }
      else if (rbMonth.Checked) {
        if (cmbMDay.SelectedIndex < 0) {
          smsg = "日を指定してください。";
        }
      }
      else {
        if (cmbYMonth.SelectedIndex < 0) {
          smsg = "月を指定してください。";
        }
        else if (cmbYDay.SelectedIndex < 0) {
          smsg = "日を指定してください。";
        }
      }
      if (smsg.Length > 0) {
        msgPrint(smsg,true);
      }
      else {
        stat = true;
      }
      return stat;
    }

    // 追加
    private void btnInsert_Click(object sender, System.EventArgs e)
    {
      if (chkParam()) {
        // 空の一覧に追加すると Mono の DataGrid が行の選択を受け付けなくなるため、追加の間は外す
        bool bEmpty = (dvList.Count == 0);
        if (bEmpty) {
          dgList.DataSource = null;
        }
        // CopyEdit ignores this row until setDRV calls EndEdit on it.
        DataRowView drv = dvList.AddNew();
        if (bEmpty) {
          dgList.DataSource = dvList;
        }
        // The sort key comes from cCom.getNextNum for MPERIOD. DLAST holds today's date with the
        // time part dropped.
        drv["NSORT"] = cCom.getNextNum(dsList1.MPERIOD);
        drv["DLAST"] = System.DateTime.Now.Date;
        setDRV(drv);
        // Moves to the last position of the sorted view, which raises CurrentChanged and reloads
        // the controls from that row.
        cm.Position = dvList.Count - 1;
      }
    }

    // 更新
    private void btnUpdate_Click(object sender, System.EventArgs e)
    {
      if (chkParam()) {
        // CurrentRowIndex is -1 when no row is selected; the upper bound guards against an index
        // that is past the end of the view.
        if (dgList.CurrentRowIndex >= 0 && dgList.CurrentRowIndex < dvList.Count) {
          DataRowView drv = dvList[dgList.CurrentRowIndex];
          setDRV(drv);
        }
        else {
          msgPrint("行が選択されていません。",true);
        }
      }
    }

    // 削除
    private void btnDelete_Click(object sender, System.EventArgs e)
    {
      msgClr();
      if (dgList.CurrentRowIndex >= 0 && dgList.CurrentRowIndex < dvList.Count) {
        // Deleted rows are hidden by the view's default row-state filter, so the grid drops this
        // row.
        dvList.Delete(dgList.CurrentRowIndex);
      }
      else {
        msgPrint("行が選択されていません。",true);
      }
    }
  }
}
