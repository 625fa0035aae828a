namespace Telviren.Vision.FeatureMatching
{
    partial class FeatureMatchingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabPageInformation = new System.Windows.Forms.TabPage();
            this.cameraProperties1 = new Telviren.Vision.UserControls.CameraProperties();
            this.groupBoxRecording = new System.Windows.Forms.GroupBox();
            this.labelRecording = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.labelRecSumDate = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.labelRecSumNumFrames = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.buttonCreateDb = new System.Windows.Forms.Button();
            this.labelTargetStatus = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tabPageCamEst = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonCameraEstOpenWD = new System.Windows.Forms.Button();
            this.buttonCameEstStart = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.progressBarCamEstLoadDb = new System.Windows.Forms.ProgressBar();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxCamEstHeight = new System.Windows.Forms.TextBox();
            this.textBoxCamEstWidth = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxCamEstMatchLength = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxCameEstCamIds = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxCamEstFocalLen = new System.Windows.Forms.TextBox();
            this.textBoxCameEstFrames = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tabPageInfo = new System.Windows.Forms.TabPage();
            this.groupBoxInfoControls = new System.Windows.Forms.GroupBox();
            this.groupBoxFeatures = new System.Windows.Forms.GroupBox();
            this.ReloadButton = new System.Windows.Forms.Button();
            this.buttonFeaturesPie = new System.Windows.Forms.Button();
            this.camFeaturesPerFrame = new System.Windows.Forms.Button();
            this.zedGraphControl = new ZedGraph.ZedGraphControl();
            this.tabPageMatching = new System.Windows.Forms.TabPage();
            this.groupBoxExtraction = new System.Windows.Forms.GroupBox();
            this.textBoxExtractHessian = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.checkBoxStoreDescriptors = new System.Windows.Forms.CheckBox();
            this.buttonEnableExtraction = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxExtractFrames = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textBoxExtractCams = new System.Windows.Forms.TextBox();
            this.FrameSettings = new System.Windows.Forms.GroupBox();
            this.buttonEnableMatching = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxMatchCamId = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxMatchNumFrames = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxMatchFrames = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.progressBarSingleMatch = new System.Windows.Forms.ProgressBar();
            this.progressBarOverall = new System.Windows.Forms.ProgressBar();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageInformation.SuspendLayout();
            this.groupBoxRecording.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tabPageCamEst.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabPageInfo.SuspendLayout();
            this.groupBoxInfoControls.SuspendLayout();
            this.groupBoxFeatures.SuspendLayout();
            this.tabPageMatching.SuspendLayout();
            this.groupBoxExtraction.SuspendLayout();
            this.FrameSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageInformation
            // 
            this.tabPageInformation.Controls.Add(this.cameraProperties1);
            this.tabPageInformation.Controls.Add(this.groupBoxRecording);
            this.tabPageInformation.Controls.Add(this.groupBox6);
            this.tabPageInformation.Location = new System.Drawing.Point(4, 22);
            this.tabPageInformation.Name = "tabPageInformation";
            this.tabPageInformation.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInformation.Size = new System.Drawing.Size(904, 685);
            this.tabPageInformation.TabIndex = 3;
            this.tabPageInformation.Text = "1) Recording Summary";
            this.tabPageInformation.UseVisualStyleBackColor = true;
            // 
            // cameraProperties1
            // 
            this.cameraProperties1.Filename = null;
            this.cameraProperties1.Location = new System.Drawing.Point(8, 169);
            this.cameraProperties1.Name = "cameraProperties1";
            this.cameraProperties1.Path = null;
            this.cameraProperties1.Size = new System.Drawing.Size(607, 503);
            this.cameraProperties1.TabIndex = 2;
            // 
            // groupBoxRecording
            // 
            this.groupBoxRecording.Controls.Add(this.labelRecording);
            this.groupBoxRecording.Location = new System.Drawing.Point(20, 7);
            this.groupBoxRecording.Name = "groupBoxRecording";
            this.groupBoxRecording.Size = new System.Drawing.Size(870, 47);
            this.groupBoxRecording.TabIndex = 1;
            this.groupBoxRecording.TabStop = false;
            this.groupBoxRecording.Text = "Recording";
            // 
            // labelRecording
            // 
            this.labelRecording.AutoSize = true;
            this.labelRecording.ForeColor = System.Drawing.Color.Red;
            this.labelRecording.Location = new System.Drawing.Point(9, 20);
            this.labelRecording.Name = "labelRecording";
            this.labelRecording.Size = new System.Drawing.Size(51, 13);
            this.labelRecording.TabIndex = 0;
            this.labelRecording.Text = "unknown";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.labelRecSumDate);
            this.groupBox6.Controls.Add(this.label13);
            this.groupBox6.Controls.Add(this.labelRecSumNumFrames);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.buttonCreateDb);
            this.groupBox6.Controls.Add(this.labelTargetStatus);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Location = new System.Drawing.Point(20, 60);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(870, 103);
            this.groupBox6.TabIndex = 0;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Telviren DataBase";
            // 
            // labelRecSumDate
            // 
            this.labelRecSumDate.AutoSize = true;
            this.labelRecSumDate.ForeColor = System.Drawing.Color.Red;
            this.labelRecSumDate.Location = new System.Drawing.Point(73, 72);
            this.labelRecSumDate.Name = "labelRecSumDate";
            this.labelRecSumDate.Size = new System.Drawing.Size(51, 13);
            this.labelRecSumDate.TabIndex = 6;
            this.labelRecSumDate.Text = "unknown";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 72);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(36, 13);
            this.label13.TabIndex = 5;
            this.label13.Text = "Date :";
            // 
            // labelRecSumNumFrames
            // 
            this.labelRecSumNumFrames.AutoSize = true;
            this.labelRecSumNumFrames.ForeColor = System.Drawing.Color.Red;
            this.labelRecSumNumFrames.Location = new System.Drawing.Point(70, 50);
            this.labelRecSumNumFrames.Name = "labelRecSumNumFrames";
            this.labelRecSumNumFrames.Size = new System.Drawing.Size(13, 13);
            this.labelRecSumNumFrames.TabIndex = 4;
            this.labelRecSumNumFrames.Text = "0";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 50);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(64, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "Nr Frames : ";
            // 
            // buttonCreateDb
            // 
            this.buttonCreateDb.Location = new System.Drawing.Point(811, 9);
            this.buttonCreateDb.Name = "buttonCreateDb";
            this.buttonCreateDb.Size = new System.Drawing.Size(53, 22);
            this.buttonCreateDb.TabIndex = 2;
            this.buttonCreateDb.Text = "create";
            this.buttonCreateDb.UseVisualStyleBackColor = true;
            this.buttonCreateDb.Click += new System.EventHandler(this.buttonCreateDb_Click);
            // 
            // labelTargetStatus
            // 
            this.labelTargetStatus.AutoSize = true;
            this.labelTargetStatus.ForeColor = System.Drawing.Color.Red;
            this.labelTargetStatus.Location = new System.Drawing.Point(70, 27);
            this.labelTargetStatus.Name = "labelTargetStatus";
            this.labelTargetStatus.Size = new System.Drawing.Size(69, 13);
            this.labelTargetStatus.TabIndex = 1;
            this.labelTargetStatus.Text = "none existing";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 27);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(43, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "Status :";
            // 
            // tabPageCamEst
            // 
            this.tabPageCamEst.Controls.Add(this.groupBox2);
            this.tabPageCamEst.Controls.Add(this.groupBox5);
            this.tabPageCamEst.Controls.Add(this.groupBox4);
            this.tabPageCamEst.Location = new System.Drawing.Point(4, 22);
            this.tabPageCamEst.Name = "tabPageCamEst";
            this.tabPageCamEst.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCamEst.Size = new System.Drawing.Size(904, 685);
            this.tabPageCamEst.TabIndex = 2;
            this.tabPageCamEst.Text = "4) Camera Estimation";
            this.tabPageCamEst.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonCameraEstOpenWD);
            this.groupBox2.Controls.Add(this.buttonCameEstStart);
            this.groupBox2.Location = new System.Drawing.Point(9, 211);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(181, 54);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Controls";
            // 
            // buttonCameraEstOpenWD
            // 
            this.buttonCameraEstOpenWD.Location = new System.Drawing.Point(89, 19);
            this.buttonCameraEstOpenWD.Name = "buttonCameraEstOpenWD";
            this.buttonCameraEstOpenWD.Size = new System.Drawing.Size(75, 23);
            this.buttonCameraEstOpenWD.TabIndex = 1;
            this.buttonCameraEstOpenWD.Text = "WorkDir";
            this.buttonCameraEstOpenWD.UseVisualStyleBackColor = true;
            this.buttonCameraEstOpenWD.Click += new System.EventHandler(this.buttonCameraEstOpenWD_Click);
            // 
            // buttonCameEstStart
            // 
            this.buttonCameEstStart.Location = new System.Drawing.Point(7, 19);
            this.buttonCameEstStart.Name = "buttonCameEstStart";
            this.buttonCameEstStart.Size = new System.Drawing.Size(73, 23);
            this.buttonCameEstStart.TabIndex = 0;
            this.buttonCameEstStart.Text = "Start";
            this.buttonCameEstStart.UseVisualStyleBackColor = true;
            this.buttonCameEstStart.Click += new System.EventHandler(this.buttonCameEstStart_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.progressBarCamEstLoadDb);
            this.groupBox5.Location = new System.Drawing.Point(7, 136);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(889, 56);
            this.groupBox5.TabIndex = 1;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Load DataBase Matches";
            // 
            // progressBarCamEstLoadDb
            // 
            this.progressBarCamEstLoadDb.Location = new System.Drawing.Point(6, 19);
            this.progressBarCamEstLoadDb.Name = "progressBarCamEstLoadDb";
            this.progressBarCamEstLoadDb.Size = new System.Drawing.Size(874, 23);
            this.progressBarCamEstLoadDb.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.textBoxCamEstHeight);
            this.groupBox4.Controls.Add(this.textBoxCamEstWidth);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.textBoxCamEstMatchLength);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.textBoxCameEstCamIds);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.textBoxCamEstFocalLen);
            this.groupBox4.Controls.Add(this.textBoxCameEstFrames);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(7, 17);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(889, 100);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Reconstuction Parrameters";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(584, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(58, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Img Height";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(473, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(55, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Img Width";
            // 
            // textBoxCamEstHeight
            // 
            this.textBoxCamEstHeight.Location = new System.Drawing.Point(576, 46);
            this.textBoxCamEstHeight.Name = "textBoxCamEstHeight";
            this.textBoxCamEstHeight.Size = new System.Drawing.Size(81, 20);
            this.textBoxCamEstHeight.TabIndex = 11;
            this.textBoxCamEstHeight.Text = "2050";
            // 
            // textBoxCamEstWidth
            // 
            this.textBoxCamEstWidth.Location = new System.Drawing.Point(465, 46);
            this.textBoxCamEstWidth.Name = "textBoxCamEstWidth";
            this.textBoxCamEstWidth.Size = new System.Drawing.Size(81, 20);
            this.textBoxCamEstWidth.TabIndex = 10;
            this.textBoxCamEstWidth.Text = "2450";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(353, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Match Length";
            // 
            // textBoxCamEstMatchLength
            // 
            this.textBoxCamEstMatchLength.Location = new System.Drawing.Point(356, 46);
            this.textBoxCamEstMatchLength.Name = "textBoxCamEstMatchLength";
            this.textBoxCamEstMatchLength.Size = new System.Drawing.Size(81, 20);
            this.textBoxCamEstMatchLength.TabIndex = 8;
            this.textBoxCamEstMatchLength.Text = "5";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(263, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Camera IDs";
            // 
            // textBoxCameEstCamIds
            // 
            this.textBoxCameEstCamIds.Location = new System.Drawing.Point(259, 46);
            this.textBoxCameEstCamIds.Name = "textBoxCameEstCamIds";
            this.textBoxCameEstCamIds.Size = new System.Drawing.Size(66, 20);
            this.textBoxCameEstCamIds.TabIndex = 6;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(166, 30);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(69, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "Focal Length";
            // 
            // textBoxCamEstFocalLen
            // 
            this.textBoxCamEstFocalLen.Location = new System.Drawing.Point(169, 46);
            this.textBoxCamEstFocalLen.Name = "textBoxCamEstFocalLen";
            this.textBoxCamEstFocalLen.Size = new System.Drawing.Size(66, 20);
            this.textBoxCamEstFocalLen.TabIndex = 4;
            this.textBoxCamEstFocalLen.Text = "1738";
            // 
            // textBoxCameEstFrames
            // 
            this.textBoxCameEstFrames.Location = new System.Drawing.Point(82, 46);
            this.textBoxCameEstFrames.Name = "textBoxCameEstFrames";
            this.textBoxCameEstFrames.Size = new System.Drawing.Size(58, 20);
            this.textBoxCameEstFrames.TabIndex = 3;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(88, 30);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 13);
            this.label8.TabIndex = 2;
            this.label8.Text = "Frames";
            // 
            // tabPageInfo
            // 
            this.tabPageInfo.Controls.Add(this.groupBoxInfoControls);
            this.tabPageInfo.Controls.Add(this.zedGraphControl);
            this.tabPageInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageInfo.Name = "tabPageInfo";
            this.tabPageInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInfo.Size = new System.Drawing.Size(904, 685);
            this.tabPageInfo.TabIndex = 1;
            this.tabPageInfo.Text = "3) Features Extracted";
            this.tabPageInfo.UseVisualStyleBackColor = true;
            // 
            // groupBoxInfoControls
            // 
            this.groupBoxInfoControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxInfoControls.Controls.Add(this.groupBoxFeatures);
            this.groupBoxInfoControls.Location = new System.Drawing.Point(7, 7);
            this.groupBoxInfoControls.Name = "groupBoxInfoControls";
            this.groupBoxInfoControls.Size = new System.Drawing.Size(866, 87);
            this.groupBoxInfoControls.TabIndex = 1;
            this.groupBoxInfoControls.TabStop = false;
            this.groupBoxInfoControls.Text = "Controls";
            // 
            // groupBoxFeatures
            // 
            this.groupBoxFeatures.Controls.Add(this.ReloadButton);
            this.groupBoxFeatures.Controls.Add(this.buttonFeaturesPie);
            this.groupBoxFeatures.Controls.Add(this.camFeaturesPerFrame);
            this.groupBoxFeatures.Location = new System.Drawing.Point(6, 19);
            this.groupBoxFeatures.Name = "groupBoxFeatures";
            this.groupBoxFeatures.Size = new System.Drawing.Size(309, 54);
            this.groupBoxFeatures.TabIndex = 1;
            this.groupBoxFeatures.TabStop = false;
            this.groupBoxFeatures.Text = "Features";
            // 
            // ReloadButton
            // 
            this.ReloadButton.Location = new System.Drawing.Point(203, 19);
            this.ReloadButton.Name = "ReloadButton";
            this.ReloadButton.Size = new System.Drawing.Size(97, 23);
            this.ReloadButton.TabIndex = 2;
            this.ReloadButton.Text = "Reload";
            this.ReloadButton.UseVisualStyleBackColor = true;
            this.ReloadButton.Click += new System.EventHandler(this.ReloadButton_Click);
            // 
            // buttonFeaturesPie
            // 
            this.buttonFeaturesPie.Location = new System.Drawing.Point(104, 19);
            this.buttonFeaturesPie.Name = "buttonFeaturesPie";
            this.buttonFeaturesPie.Size = new System.Drawing.Size(92, 23);
            this.buttonFeaturesPie.TabIndex = 1;
            this.buttonFeaturesPie.Text = "Pie";
            this.buttonFeaturesPie.UseVisualStyleBackColor = true;
            this.buttonFeaturesPie.Click += new System.EventHandler(this.buttonFeaturesPie_Click);
            // 
            // camFeaturesPerFrame
            // 
            this.camFeaturesPerFrame.Location = new System.Drawing.Point(6, 19);
            this.camFeaturesPerFrame.Name = "camFeaturesPerFrame";
            this.camFeaturesPerFrame.Size = new System.Drawing.Size(92, 23);
            this.camFeaturesPerFrame.TabIndex = 0;
            this.camFeaturesPerFrame.Text = "Graph";
            this.camFeaturesPerFrame.UseVisualStyleBackColor = true;
            this.camFeaturesPerFrame.Click += new System.EventHandler(this.camFeaturesPerFrame_Click);
            // 
            // zedGraphControl
            // 
            this.zedGraphControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zedGraphControl.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.zedGraphControl.Location = new System.Drawing.Point(7, 120);
            this.zedGraphControl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 3);
            this.zedGraphControl.Name = "zedGraphControl";
            this.zedGraphControl.ScrollGrace = 0D;
            this.zedGraphControl.ScrollMaxX = 0D;
            this.zedGraphControl.ScrollMaxY = 0D;
            this.zedGraphControl.ScrollMaxY2 = 0D;
            this.zedGraphControl.ScrollMinX = 0D;
            this.zedGraphControl.ScrollMinY = 0D;
            this.zedGraphControl.ScrollMinY2 = 0D;
            this.zedGraphControl.Size = new System.Drawing.Size(866, 482);
            this.zedGraphControl.TabIndex = 0;
            // 
            // tabPageMatching
            // 
            this.tabPageMatching.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tabPageMatching.Controls.Add(this.groupBoxExtraction);
            this.tabPageMatching.Controls.Add(this.FrameSettings);
            this.tabPageMatching.Controls.Add(this.groupBox1);
            this.tabPageMatching.Location = new System.Drawing.Point(4, 22);
            this.tabPageMatching.Name = "tabPageMatching";
            this.tabPageMatching.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMatching.Size = new System.Drawing.Size(904, 685);
            this.tabPageMatching.TabIndex = 0;
            this.tabPageMatching.Text = "2) Extract & Match";
            // 
            // groupBoxExtraction
            // 
            this.groupBoxExtraction.Controls.Add(this.label15);
            this.groupBoxExtraction.Controls.Add(this.textBoxExtractHessian);
            this.groupBoxExtraction.Controls.Add(this.checkBoxStoreDescriptors);
            this.groupBoxExtraction.Controls.Add(this.buttonEnableExtraction);
            this.groupBoxExtraction.Controls.Add(this.label14);
            this.groupBoxExtraction.Controls.Add(this.textBoxExtractFrames);
            this.groupBoxExtraction.Controls.Add(this.label12);
            this.groupBoxExtraction.Controls.Add(this.textBoxExtractCams);
            this.groupBoxExtraction.Location = new System.Drawing.Point(7, 98);
            this.groupBoxExtraction.Name = "groupBoxExtraction";
            this.groupBoxExtraction.Size = new System.Drawing.Size(675, 170);
            this.groupBoxExtraction.TabIndex = 5;
            this.groupBoxExtraction.TabStop = false;
            this.groupBoxExtraction.Text = "Extraction";
            // 
            // textBoxExtractHessian
            // 
            this.textBoxExtractHessian.Location = new System.Drawing.Point(183, 81);
            this.textBoxExtractHessian.Name = "textBoxExtractHessian";
            this.textBoxExtractHessian.Size = new System.Drawing.Size(100, 20);
            this.textBoxExtractHessian.TabIndex = 5;
            this.textBoxExtractHessian.Text = "500";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(12, 84);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(89, 13);
            this.label15.TabIndex = 6;
            this.label15.Text = "Hessian Treshold";
            // 
            // checkBoxStoreDescriptors
            // 
            this.checkBoxStoreDescriptors.AutoSize = true;
            this.checkBoxStoreDescriptors.Location = new System.Drawing.Point(366, 39);
            this.checkBoxStoreDescriptors.Name = "checkBoxStoreDescriptors";
            this.checkBoxStoreDescriptors.Size = new System.Drawing.Size(107, 17);
            this.checkBoxStoreDescriptors.TabIndex = 4;
            this.checkBoxStoreDescriptors.Text = "Store Descriptors";
            this.checkBoxStoreDescriptors.UseVisualStyleBackColor = true;
            this.checkBoxStoreDescriptors.CheckedChanged += new System.EventHandler(this.checkBoxStoreDescriptors_CheckedChanged);
            // 
            // buttonEnableExtraction
            // 
            this.buttonEnableExtraction.Location = new System.Drawing.Point(597, 34);
            this.buttonEnableExtraction.Name = "buttonEnableExtraction";
            this.buttonEnableExtraction.Size = new System.Drawing.Size(60, 23);
            this.buttonEnableExtraction.TabIndex = 0;
            this.buttonEnableExtraction.Text = "Enable";
            this.buttonEnableExtraction.UseVisualStyleBackColor = true;
            this.buttonEnableExtraction.Click += new System.EventHandler(this.buttonEnableExtraction_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(237, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(41, 13);
            this.label14.TabIndex = 3;
            this.label14.Text = "Frames";
            // 
            // textBoxExtractFrames
            // 
            this.textBoxExtractFrames.Location = new System.Drawing.Point(183, 37);
            this.textBoxExtractFrames.Name = "textBoxExtractFrames";
            this.textBoxExtractFrames.Size = new System.Drawing.Size(162, 20);
            this.textBoxExtractFrames.TabIndex = 2;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(67, 20);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(64, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "Camera ID\'s";
            // 
            // textBoxExtractCams
            // 
            this.textBoxExtractCams.Location = new System.Drawing.Point(10, 36);
            this.textBoxExtractCams.Name = "textBoxExtractCams";
            this.textBoxExtractCams.Size = new System.Drawing.Size(167, 20);
            this.textBoxExtractCams.TabIndex = 0;
            // 
            // FrameSettings
            // 
            this.FrameSettings.BackColor = System.Drawing.Color.Transparent;
            this.FrameSettings.Controls.Add(this.buttonEnableMatching);
            this.FrameSettings.Controls.Add(this.label6);
            this.FrameSettings.Controls.Add(this.textBoxMatchCamId);
            this.FrameSettings.Controls.Add(this.label3);
            this.FrameSettings.Controls.Add(this.textBoxMatchNumFrames);
            this.FrameSettings.Controls.Add(this.label1);
            this.FrameSettings.Controls.Add(this.textBoxMatchFrames);
            this.FrameSettings.Location = new System.Drawing.Point(12, 327);
            this.FrameSettings.Name = "FrameSettings";
            this.FrameSettings.Size = new System.Drawing.Size(670, 82);
            this.FrameSettings.TabIndex = 2;
            this.FrameSettings.TabStop = false;
            this.FrameSettings.Text = "Matching";
            // 
            // buttonEnableMatching
            // 
            this.buttonEnableMatching.Location = new System.Drawing.Point(592, 29);
            this.buttonEnableMatching.Name = "buttonEnableMatching";
            this.buttonEnableMatching.Size = new System.Drawing.Size(60, 23);
            this.buttonEnableMatching.TabIndex = 4;
            this.buttonEnableMatching.Text = "Enable";
            this.buttonEnableMatching.UseVisualStyleBackColor = true;
            this.buttonEnableMatching.Click += new System.EventHandler(this.buttonEnableMatching_Click_1);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(62, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Camera ID\'s";
            // 
            // textBoxMatchCamId
            // 
            this.textBoxMatchCamId.Location = new System.Drawing.Point(10, 32);
            this.textBoxMatchCamId.Name = "textBoxMatchCamId";
            this.textBoxMatchCamId.Size = new System.Drawing.Size(162, 20);
            this.textBoxMatchCamId.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(358, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(105, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Match with nr frames";
            // 
            // textBoxMatchNumFrames
            // 
            this.textBoxMatchNumFrames.Location = new System.Drawing.Point(346, 32);
            this.textBoxMatchNumFrames.Name = "textBoxMatchNumFrames";
            this.textBoxMatchNumFrames.Size = new System.Drawing.Size(117, 20);
            this.textBoxMatchNumFrames.TabIndex = 5;
            this.textBoxMatchNumFrames.Text = "5";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(232, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Frames";
            // 
            // textBoxMatchFrames
            // 
            this.textBoxMatchFrames.Location = new System.Drawing.Point(178, 32);
            this.textBoxMatchFrames.Name = "textBoxMatchFrames";
            this.textBoxMatchFrames.Size = new System.Drawing.Size(162, 20);
            this.textBoxMatchFrames.TabIndex = 1;
            this.textBoxMatchFrames.Text = "1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.progressBarSingleMatch);
            this.groupBox1.Controls.Add(this.progressBarOverall);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(676, 85);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Progress";
            // 
            // progressBarSingleMatch
            // 
            this.progressBarSingleMatch.Location = new System.Drawing.Point(6, 57);
            this.progressBarSingleMatch.Name = "progressBarSingleMatch";
            this.progressBarSingleMatch.Size = new System.Drawing.Size(663, 11);
            this.progressBarSingleMatch.TabIndex = 1;
            // 
            // progressBarOverall
            // 
            this.progressBarOverall.Location = new System.Drawing.Point(7, 19);
            this.progressBarOverall.Name = "progressBarOverall";
            this.progressBarOverall.Size = new System.Drawing.Size(663, 23);
            this.progressBarOverall.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageInformation);
            this.tabControl.Controls.Add(this.tabPageMatching);
            this.tabControl.Controls.Add(this.tabPageInfo);
            this.tabControl.Controls.Add(this.tabPageCamEst);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(912, 711);
            this.tabControl.TabIndex = 5;
            this.tabControl.Click += new System.EventHandler(this.tabControl_Click);
            // 
            // FeatureMatchingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(912, 711);
            this.Controls.Add(this.tabControl);
            this.Name = "FeatureMatchingForm";
            this.Text = "Telviren Vision Toolbox";
            this.tabPageInformation.ResumeLayout(false);
            this.groupBoxRecording.ResumeLayout(false);
            this.groupBoxRecording.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.tabPageCamEst.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabPageInfo.ResumeLayout(false);
            this.groupBoxInfoControls.ResumeLayout(false);
            this.groupBoxFeatures.ResumeLayout(false);
            this.tabPageMatching.ResumeLayout(false);
            this.groupBoxExtraction.ResumeLayout(false);
            this.groupBoxExtraction.PerformLayout();
            this.FrameSettings.ResumeLayout(false);
            this.FrameSettings.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabPage tabPageInformation;
        private System.Windows.Forms.TabPage tabPageCamEst;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ProgressBar progressBarCamEstLoadDb;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxCamEstFocalLen;
        private System.Windows.Forms.TextBox textBoxCameEstFrames;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tabPageInfo;
        private System.Windows.Forms.GroupBox groupBoxInfoControls;
        private System.Windows.Forms.GroupBox groupBoxFeatures;
        private System.Windows.Forms.Button ReloadButton;
        private System.Windows.Forms.Button buttonFeaturesPie;
        private System.Windows.Forms.Button camFeaturesPerFrame;
        private ZedGraph.ZedGraphControl zedGraphControl;
        private System.Windows.Forms.TabPage tabPageMatching;
        private System.Windows.Forms.GroupBox FrameSettings;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxMatchCamId;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxMatchNumFrames;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxMatchFrames;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ProgressBar progressBarSingleMatch;
        private System.Windows.Forms.ProgressBar progressBarOverall;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button buttonCreateDb;
        private System.Windows.Forms.Label labelTargetStatus;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label labelRecSumNumFrames;
        private System.Windows.Forms.Label labelRecSumDate;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBoxExtraction;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox textBoxExtractCams;
        private System.Windows.Forms.TextBox textBoxExtractFrames;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button buttonEnableExtraction;
        private System.Windows.Forms.Button buttonEnableMatching;
        private System.Windows.Forms.GroupBox groupBoxRecording;
        private System.Windows.Forms.Label labelRecording;
        private System.Windows.Forms.CheckBox checkBoxStoreDescriptors;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonCameEstStart;
        private System.Windows.Forms.TextBox textBoxCameEstCamIds;
        private System.Windows.Forms.Label label2;
        private Telviren.Vision.UserControls.CameraProperties cameraProperties1;
        private System.Windows.Forms.TextBox textBoxCamEstMatchLength;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxCamEstHeight;
        private System.Windows.Forms.TextBox textBoxCamEstWidth;
        private System.Windows.Forms.Button buttonCameraEstOpenWD;
        private System.Windows.Forms.TextBox textBoxExtractHessian;
        private System.Windows.Forms.Label label15;
    }
}
