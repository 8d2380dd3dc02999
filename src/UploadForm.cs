/*
 * Shows progress while a queue of videos is uploaded one at a time through a background worker.
 * Load adds up every file size for the overall bar and starts the first video. Each completion
 * records a failure if there was one, advances video_index and starts the next video, so only one
 * upload runs at a time. Byte counts from youtube's VideoUploadProgress event are passed through
 * the worker's ReportProgress to the handler that updates the bars, speed and ETA. The caller must
 * set videos and youtube before the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TubeCast
{
    public class UploadForm : Form
    {
        #region Controls
        private System.ComponentModel.IContainer components = null;

        private ProgressBar pgbCurrent;
        private Label lblCurrent;
        private Label lblOverall;
        private ProgressBar pgbOverall;
        private Button btnCancel;
        private Label lblVidCurrent;
        private Label lblUploading;
        private Label lblSpeed;
        private Label lblVidSpeed;
        private Label lblEta;
        private Label lblOaEta;
        private Button btnDone;
        private Label lblVidErrors;
        private ListBox lbxVidErrors;
        #endregion

        public UploadForm()
        {
            InitializeComponent();
            // Mono gives the CancelButton a DialogResult of Cancel, which closes the form (and so
            // stops the upload) before btnCancel_Click has asked.
            btnCancel.DialogResult = DialogResult.None;
        }

        public ListBox.ObjectCollection videos;
        public YouTube youtube;

        /// <summary>
        /// Index in videos of the upload in progress. It is advanced only in UploadVideo_Complete,
        /// which also uses it to name a failed video.
        /// </summary>
        private int video_index = 0;

        AmazonerCS.ExtendedBackgroundWorler uploader;

        private void UploadForm_Load(object sender, EventArgs e)
        {
            uploader = new AmazonerCS.ExtendedBackgroundWorler();
            uploader.ProgressChanged += new ProgressChangedEventHandler(UploadVideo_Progress);
            uploader.WorkerReportsProgress = true;
            uploader.WorkerSupportsCancellation = true;
            uploader.DoWork += new DoWorkEventHandler(UploadVideo_DoWork);
            uploader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UploadVideo_Complete);

            // Subscribed here and removed when the queue finishes or is cancelled.
            youtube.VideoUploadProgress += new EventHandler<UploadProgressEventArgs>(HttpUpload_Progress);

            pgbOverall.Maximum = 0; // not the designer's default of 100
            // The overall maximum is the total bytes of all videos; for example, files of 3,000
            // and 5,000 bytes give 8,000. At least one video is needed, because videos[0] is read
            // next.
            foreach (YouTubeVideo video in videos) pgbOverall.Maximum += video.filesize;
            UploadVideo((YouTubeVideo)videos[0]);
        }

        private void UploadVideo_Progress(object sender, ProgressChangedEventArgs e)
        {
            UploadProgressEventArgs args = (UploadProgressEventArgs)e.UserState;
            // Adds only the bytes sent since the last report, using pgbCurrent as the previous
            // value. For example, if the bar is at 4,000 and BytesSent is 6,000, the overall bar
            // grows by 2,000.
            pgbOverall.Value += args.BytesSent - pgbCurrent.Value;
            pgbCurrent.Maximum = args.FileSize;
            pgbCurrent.Value = args.BytesSent;

            // A speed of zero would divide by zero in the ETA, so placeholders are shown instead.
            if (args.UploadSpeed == 0)
            {
                lblVidSpeed.Text = "...";
                lblOaEta.Text = "...";
            }
            else
            {
                // Integer division truncates, so 1,500 B/s shows as 1 KB per second.
                int KBs = args.UploadSpeed / 1024;
                lblVidSpeed.Text = KBs.ToString() + " KB per second";
                // Bytes left divided by bytes per second gives whole seconds, e.g. 10,485,760 left
                // at 1,048,576 B/s is 10 s.
                int bytesLeft = pgbOverall.Maximum - pgbOverall.Value;
                TimeSpan eta = TimeSpan.FromSeconds(bytesLeft / args.UploadSpeed);
                lblOaEta.Text = eta.ToString();
            }
        }

        private void HttpUpload_Progress(object sender, UploadProgressEventArgs e)
        {
            // Hands each upload report to the worker's ProgressChanged so UploadVideo_Progress can
            // update the controls. The percentage is unused; the event args travel in UserState.
            uploader.ReportProgress(0, e);
        }

        /// <summary>
        /// Runs one upload. Any exception becomes false, so UploadVideo_Complete can always cast
        /// Result to bool.
        /// </summary>
        private void UploadVideo_DoWork(object sender, DoWorkEventArgs e)
        {
            YouTubeVideo video = (YouTubeVideo)e.Argument;
            try
            {
                e.Result = youtube.UploadVideo(video); // returns success? (true or false)
            }
            catch (Exception)
            {
                e.Result = false; // return failure
            }
        }

        private void UploadVideo_Complete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                // After a cancel the handler is detached and the rest of the queue is not sent.
                youtube.VideoUploadProgress -= HttpUpload_Progress;
                return;
            }
            else
            {
                if (!(bool)e.Result)
                {
                    // A failed upload still counts as finished for the bars. The bytes not yet
                    // reported are added to the overall bar so it can still reach its maximum; for
                    // example, 3,000 of 5,000 sent adds 2,000.
                    int bytesLeft = pgbCurrent.Maximum - pgbCurrent.Value;
                    pgbCurrent.Value = pgbCurrent.Maximum;
                    pgbOverall.Value += bytesLeft;

                    lbxVidErrors.Items.Add(videos[video_index]);

                    lbxVidErrors.Visible = true;
                    lblVidErrors.Visible = true;
                    // Enlarges the window to reveal the error list that sits below the buttons.
                    this.Height = 377;
                }
            }

            video_index++;

            // Past the last index the queue is done, so the progress handler is detached and only
            // Done, which returns OK, stays enabled.
            if (video_index > (videos.Count - 1))
            {
                youtube.VideoUploadProgress -= HttpUpload_Progress;
                btnDone.Enabled = true;
                btnCancel.Enabled = false;
            }
            else
            {
                UploadVideo((YouTubeVideo)videos[video_index]);
            }
        }

        private void UploadVideo(YouTubeVideo video)
        {
            lblVidCurrent.Text = video.filepath;
            // Resets before the first report, so the delta in UploadVideo_Progress starts from
            // zero for each file, and a file that fails before any report counts its own size.
            pgbCurrent.Value = 0;
            pgbCurrent.Maximum = video.filesize;
            // Called from Load and from each completion, so one upload follows another with the
            // video as the worker's argument.
            uploader.RunWorkerAsync(video);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult dialog = MessageBox.Show("Are you sure you want to cancel?", "Cancel?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialog == DialogResult.Yes)
            {
                // Stops the worker before the Cancel result closes the form.
                uploader.StopImmediately();
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                // None keeps the form open and the upload running.
                this.DialogResult = DialogResult.None;
            }
        }

        private void UploadForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the form any other way also stops a running upload. This is skipped when a
            // cancel is already pending.
            if (uploader.IsBusy && !uploader.CancellationPending)
            {
                uploader.StopImmediately();
            }
        }

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadForm));
            this.pgbCurrent = new System.Windows.Forms.ProgressBar();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.lblOverall = new System.Windows.Forms.Label();
            this.pgbOverall = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblVidCurrent = new System.Windows.Forms.Label();
            this.lblUploading = new System.Windows.Forms.Label();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.lblVidSpeed = new System.Windows.Forms.Label();
            this.lblEta = new System.Windows.Forms.Label();
            this.lblOaEta = new System.Windows.Forms.Label();
            this.btnDone = new System.Windows.Forms.Button();
            this.lblVidErrors = new System.Windows.Forms.Label();
            this.lbxVidErrors = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // pgbCurrent
            // 
            this.pgbCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pgbCurrent.Location = new System.Drawing.Point(89, 38);
            this.pgbCurrent.Name = "pgbCurrent";
            this.pgbCurrent.Size = new System.Drawing.Size(394, 23);
            this.pgbCurrent.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pgbCurrent.TabIndex = 0;
            // 
            // lblCurrent
            // 
            this.lblCurrent.AutoSize = true;
            this.lblCurrent.Location = new System.Drawing.Point(9, 42);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(74, 13);
            this.lblCurrent.TabIndex = 1;
            this.lblCurrent.Text = "Current Video:";
            // 
            // lblOverall
            // 
            this.lblOverall.AutoSize = true;
            this.lblOverall.Location = new System.Drawing.Point(40, 14);
            this.lblOverall.Name = "lblOverall";
            this.lblOverall.Size = new System.Drawing.Size(43, 13);
            this.lblOverall.TabIndex = 2;
            this.lblOverall.Text = "Overall:";
            // 
            // pgbOverall
            // 
            this.pgbOverall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pgbOverall.Location = new System.Drawing.Point(89, 9);
            this.pgbOverall.Name = "pgbOverall";
            this.pgbOverall.Size = new System.Drawing.Size(394, 23);
            this.pgbOverall.TabIndex = 3;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnCancel.Location = new System.Drawing.Point(249, 142);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblVidCurrent
            // 
            this.lblVidCurrent.AutoSize = true;
            this.lblVidCurrent.Location = new System.Drawing.Point(89, 73);
            this.lblVidCurrent.Name = "lblVidCurrent";
            this.lblVidCurrent.Size = new System.Drawing.Size(16, 13);
            this.lblVidCurrent.TabIndex = 5;
            this.lblVidCurrent.Text = "...";
            // 
            // lblUploading
            // 
            this.lblUploading.AutoSize = true;
            this.lblUploading.Location = new System.Drawing.Point(25, 73);
            this.lblUploading.Name = "lblUploading";
            this.lblUploading.Size = new System.Drawing.Size(58, 13);
            this.lblUploading.TabIndex = 6;
            this.lblUploading.Text = "Uploading:";
            // 
            // lblSpeed
            // 
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Location = new System.Drawing.Point(42, 98);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(41, 13);
            this.lblSpeed.TabIndex = 7;
            this.lblSpeed.Text = "Speed:";
            // 
            // lblVidSpeed
            // 
            this.lblVidSpeed.AutoSize = true;
            this.lblVidSpeed.Location = new System.Drawing.Point(89, 98);
            this.lblVidSpeed.Name = "lblVidSpeed";
            this.lblVidSpeed.Size = new System.Drawing.Size(16, 13);
            this.lblVidSpeed.TabIndex = 8;
            this.lblVidSpeed.Text = "...";
            // 
            // lblEta
            // 
            this.lblEta.AutoSize = true;
            this.lblEta.Location = new System.Drawing.Point(16, 121);
            this.lblEta.Name = "lblEta";
            this.lblEta.Size = new System.Drawing.Size(67, 13);
            this.lblEta.TabIndex = 9;
            this.lblEta.Text = "Overall ETA:";
            // 
            // lblOaEta
            // 
            this.lblOaEta.AutoSize = true;
            this.lblOaEta.Location = new System.Drawing.Point(89, 121);
            this.lblOaEta.Name = "lblOaEta";
            this.lblOaEta.Size = new System.Drawing.Size(16, 13);
            this.lblOaEta.TabIndex = 10;
            this.lblOaEta.Text = "...";
            // 
            // btnDone
            // 
            this.btnDone.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDone.Enabled = false;
            this.btnDone.Location = new System.Drawing.Point(168, 142);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(75, 23);
            this.btnDone.TabIndex = 11;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            // 
            // lblVidErrors
            // 
            this.lblVidErrors.AutoSize = true;
            this.lblVidErrors.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVidErrors.Location = new System.Drawing.Point(9, 178);
            this.lblVidErrors.Name = "lblVidErrors";
            this.lblVidErrors.Size = new System.Drawing.Size(327, 13);
            this.lblVidErrors.TabIndex = 12;
            this.lblVidErrors.Text = "There was an error while uploading the following videos:";
            this.lblVidErrors.Visible = false;
            // 
            // lbxVidErrors
            // 
            this.lbxVidErrors.FormattingEnabled = true;
            this.lbxVidErrors.Location = new System.Drawing.Point(12, 194);
            this.lbxVidErrors.Name = "lbxVidErrors";
            this.lbxVidErrors.Size = new System.Drawing.Size(467, 134);
            this.lbxVidErrors.TabIndex = 13;
            this.lbxVidErrors.Visible = false;
            // 
            // UploadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(491, 171);
            this.Controls.Add(this.lbxVidErrors);
            this.Controls.Add(this.lblVidErrors);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.lblOaEta);
            this.Controls.Add(this.lblEta);
            this.Controls.Add(this.lblVidSpeed);
            this.Controls.Add(this.lblSpeed);
            this.Controls.Add(this.lblUploading);
            this.Controls.Add(this.lblVidCurrent);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pgbOverall);
            this.Controls.Add(this.lblOverall);
            this.Controls.Add(this.lblCurrent);
            this.Controls.Add(this.pgbCurrent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "UploadForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Uploading Videos";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UploadForm_FormClosed);
            this.Load += new System.EventHandler(this.UploadForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
