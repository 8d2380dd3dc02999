/*
 * Runs a Windows Forms tool that builds a list of videos with their upload details and hands the
 * list to an upload window. Program.Main starts the main window. That window keeps YouTubeVideo
 * objects in a list box and uses AddVideoForm both to add videos and to edit them: video2form
 * fills the form from a video, and form2video reads the form back into a new one. A single YouTube
 * instance is shared with LoginForm and UploadForm, and uploading starts only when that instance
 * holds a username and password and the list is not empty. UploadProgressEventArgs carries
 * progress figures, including a speed worked out from whole elapsed seconds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace TubeCast //The namespace that holds this application.
{
    //This is the main form, it is shown when the application starts.
    public class main : Form
    {
        private System.Windows.Forms.Button btnVidsUpload;
        private System.Windows.Forms.Button btnVidEdit;
        private System.Windows.Forms.Button btnVidDel;
        private System.Windows.Forms.Button btnAddVid;
        private System.Windows.Forms.Button btnYTAccnt;
        /// <summary>
        /// Holds YouTubeVideo objects. MultiExtended selection lets the remove handler take several
        /// videos at once, while the edit handler works on the first selected one.
        /// </summary>
        private System.Windows.Forms.ListBox lstVideos;
        private System.Windows.Forms.ContextMenuStrip ctmLstVideos;
        private System.Windows.Forms.ToolStripMenuItem itmEditVideo;
        private System.Windows.Forms.ToolStripMenuItem itmRemoveVideo;
        /// <summary>
        /// Created once in the constructor, then handed by reference to LoginForm and UploadForm,
        /// so the credentials the login form stores are the ones the upload check reads.
        /// </summary>
        private YouTube youtube; //This holds our YouTube remote class.

        //Standard program dispose function.
        protected override void Dispose( bool disposing )
        {
            // components stays null until InitializeComponent runs. After that it contains the
            // context menu strip, which was built with this container, so disposing it also frees
            // the menu.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        //Initialize the form, normal call.
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(main));
            this.btnVidsUpload = new System.Windows.Forms.Button();
            this.btnVidEdit = new System.Windows.Forms.Button();
            this.btnVidDel = new System.Windows.Forms.Button();
            this.btnAddVid = new System.Windows.Forms.Button();
            this.btnYTAccnt = new System.Windows.Forms.Button();
            this.lstVideos = new System.Windows.Forms.ListBox();
            this.ctmLstVideos = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.itmEditVideo = new System.Windows.Forms.ToolStripMenuItem();
            this.itmRemoveVideo = new System.Windows.Forms.ToolStripMenuItem();
            this.ctmLstVideos.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnVidsUpload
            // 
            this.btnVidsUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVidsUpload.Location = new System.Drawing.Point(347, 279);
            this.btnVidsUpload.Name = "btnVidsUpload";
            this.btnVidsUpload.Size = new System.Drawing.Size(99, 23);
            this.btnVidsUpload.TabIndex = 0;
            this.btnVidsUpload.Text = "Upload Videos";
            this.btnVidsUpload.UseVisualStyleBackColor = true;
            this.btnVidsUpload.Click += new System.EventHandler(this.btnVidsUpload_Click);
            // 
            // btnVidEdit
            // 
            this.btnVidEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnVidEdit.Location = new System.Drawing.Point(93, 279);
            this.btnVidEdit.Name = "btnVidEdit";
            this.btnVidEdit.Size = new System.Drawing.Size(75, 23);
            this.btnVidEdit.TabIndex = 1;
            this.btnVidEdit.Text = "Edit Video";
            this.btnVidEdit.UseVisualStyleBackColor = true;
            this.btnVidEdit.Click += new System.EventHandler(this.btnVidEdit_Click);
            // 
            // btnVidDel
            // 
            this.btnVidDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnVidDel.Location = new System.Drawing.Point(174, 279);
            this.btnVidDel.Name = "btnVidDel";
            this.btnVidDel.Size = new System.Drawing.Size(92, 23);
            this.btnVidDel.TabIndex = 2;
            this.btnVidDel.Text = "Remove Videos";
            this.btnVidDel.UseVisualStyleBackColor = true;
            this.btnVidDel.Click += new System.EventHandler(this.btnVidDel_Click);
            // 
            // btnAddVid
            // 
            this.btnAddVid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddVid.Location = new System.Drawing.Point(12, 279);
            this.btnAddVid.Name = "btnAddVid";
            this.btnAddVid.Size = new System.Drawing.Size(75, 23);
            this.btnAddVid.TabIndex = 4;
            this.btnAddVid.Text = "Add Videos";
            this.btnAddVid.UseVisualStyleBackColor = true;
            this.btnAddVid.Click += new System.EventHandler(this.btnAddVid_Click);
            // 
            // btnYTAccnt
            // 
            this.btnYTAccnt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYTAccnt.Location = new System.Drawing.Point(305, 8);
            this.btnYTAccnt.Name = "btnYTAccnt";
            this.btnYTAccnt.Size = new System.Drawing.Size(141, 23);
            this.btnYTAccnt.TabIndex = 5;
            this.btnYTAccnt.Text = "YouTube Account Login";
            this.btnYTAccnt.UseVisualStyleBackColor = true;
            this.btnYTAccnt.Click += new System.EventHandler(this.btnYTAccnt_Click);
            // 
            // lstVideos
            // 
            this.lstVideos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstVideos.ContextMenuStrip = this.ctmLstVideos;
            this.lstVideos.HorizontalScrollbar = true;
            this.lstVideos.Location = new System.Drawing.Point(12, 37);
            this.lstVideos.Name = "lstVideos";
            this.lstVideos.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstVideos.ScrollAlwaysVisible = true;
            this.lstVideos.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstVideos.Size = new System.Drawing.Size(436, 238);
            this.lstVideos.TabIndex = 6;
            // 
            // ctmLstVideos
            // 
            this.ctmLstVideos.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itmEditVideo,
            this.itmRemoveVideo});
            this.ctmLstVideos.Name = "ctmLstVideos";
            this.ctmLstVideos.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.ctmLstVideos.ShowImageMargin = false;
            this.ctmLstVideos.Size = new System.Drawing.Size(129, 48);
            this.ctmLstVideos.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ctmLstVideos_ItemClicked);
            // 
            // itmEditVideo
            // 
            this.itmEditVideo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.itmEditVideo.Name = "itmEditVideo";
            this.itmEditVideo.Size = new System.Drawing.Size(128, 22);
            this.itmEditVideo.Text = "Edit Video";
            this.itmEditVideo.ToolTipText = "Edit the selected video";
            // 
            // itmRemoveVideo
            // 
            this.itmRemoveVideo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.itmRemoveVideo.Name = "itmRemoveVideo";
            this.itmRemoveVideo.Size = new System.Drawing.Size(128, 22);
            this.itmRemoveVideo.Text = "Remove Video";
            this.itmRemoveVideo.ToolTipText = "Remove the selected video";
            // 
            // main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(458, 308);
            this.Controls.Add(this.lstVideos);
            this.Controls.Add(this.btnYTAccnt);
            this.Controls.Add(this.btnAddVid);
            this.Controls.Add(this.btnVidEdit);
            this.Controls.Add(this.btnVidDel);
            this.Controls.Add(this.btnVidsUpload);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(385, 180);
            this.Name = "main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TubeCast";
            this.ctmLstVideos.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        public main()
        {
            InitializeComponent(); //Normal form-initializtion call.

            // Created after InitializeComponent, before any click handler can run, so every
            // handler can use it without a null check.
            this.youtube = new YouTube(); //Create the class for talking remotely to YouTube.
        }

        //This method is called when the user wants to add a video.
        //It lets the user pick one or more videos and puts the selection into an AddVideoForm.
        private void btnAddVid_Click(object sender, System.EventArgs e)
        {
            // This method shows the form's open dialog first and the form itself second, so files
            // are chosen before any details are typed.
            AddVideoForm form = new AddVideoForm(); //Create the form wherein the user can input video details.
            
            //If the user clicked 'OK'..
            if( form.dlgOpen.ShowDialog() == DialogResult.OK ) {
                if( form.dlgOpen.FileNames.Length > 1 ) {
                    form.txtVidPath.Text       = "Multiple videos selected.";
                    form.txtVidPath.Enabled    = false;
                    form.btnVidSel.Enabled     = false;
                }
                else {
                    form.txtVidPath.Text = form.dlgOpen.FileNames[0]; //Set the video path text field to be that video.
                }

                // Example: choosing a.avi, b.avi and c.avi disables the path field, so paths holds
                // all three names. Choosing only a.avi leaves the field enabled, and paths holds
                // whatever path the field shows when OK is pressed, which may be a file picked
                // later through Browse.
                if( form.ShowDialog() == DialogResult.OK ) {
                    //One video per chosen file; with one file, the path in the form's field is the one.
                    string[] paths = form.txtVidPath.Enabled ? new string[] { form.txtVidPath.Text } : form.dlgOpen.FileNames;
                    foreach( string path in paths ) {
                        try {
                            // One form serves the whole batch and only the path changes, so every
                            // video in it gets the same title, description, tags and settings. A
                            // failure on one file shows a message and the loop moves on to the
                            // next file.
                            form.txtVidPath.Text = path;
                            lstVideos.Items.Add(form2video(form));
                        }
                        catch( VideoTooBigException ) {
                            MessageBox.Show("Your video is over 100MB in size and cannot be uploaded.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        catch( FileNotFoundException ) {
                            MessageBox.Show("Video does not exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        catch( Exception ) {
                            MessageBox.Show("There was an unknown error processing your video.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        //Removes selected videos from list upon button click.
        private void btnVidDel_Click(object sender, System.EventArgs e) {
            //The range of indexes that we will remove.
            int range = lstVideos.SelectedIndices.Count-1; 
            
            //Remove from the last selected index down, so that each removal leaves the lower selected indexes in place; Mono does
            //not shift the selection up when an item goes. Since our list can be discontinuous (selections of 1 and 4, for example)
            //we must treat SelectedIndices as a reference list and simply removing based on that, for matching the correct items to remove.
            for( int i = range; i >= 0; i-- ) {
                // Example: with items 1 and 4 selected, range is 1. The loop first removes index
                // 4, then SelectedIndices[0], which is still 1.
                lstVideos.Items.RemoveAt(lstVideos.SelectedIndices[i]); 
            }
        }


        //Edit the selected video.
        private void btnVidEdit_Click(object sender, System.EventArgs e) {
            //Do not run if the user doesn't have a video selected.
            if(lstVideos.SelectedItem == null) { return; }
            
            //Get the selected video and open up a form with its details.
            YouTubeVideo selectedVid = (YouTubeVideo)lstVideos.SelectedItem;

            //Create a form and show it with the video vars dumped into it.
            AddVideoForm form = video2form(selectedVid); 
            form.btnVidAdd.Text = "Edit Video"; //Set the form's OK button to say 'Edit Video' instead of 'Add Video', this just looks nicer.
            form.Text = "Edit Video"; //Do the same for the form's title field.
            
            if( form.ShowDialog() == DialogResult.OK ) {
                 //User clicked OK, so convert the form back to a video and
                 //replace the selected item with the new one.
                 try {
                    YouTubeVideo video = form2video(form);
                    // The list gets a new YouTubeVideo object, not the old one changed in place.
                    // On any exception the old entry stays as it was.
                    lstVideos.Items[lstVideos.SelectedIndex] = video;
                } 
                //Most of the errors are very descriptive in what the problem is, so we only handle some of them.
                catch( VideoTooBigException ) {
                    MessageBox.Show("Your video is over 100MB in size and cannot be uploaded.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch( FileNotFoundException ) {
                    MessageBox.Show("Video does not exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch( Exception ) {
                    MessageBox.Show("There was an unknown error processing your video.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

    //Called when the user clicks the YouTube Account button, simply shows the login form.
    private void btnYTAccnt_Click(object sender, EventArgs e) {
        LoginForm form = new LoginForm();
        // Shares the instance rather than a copy, so values the login form sets are visible to
        // btnVidsUpload_Click.
        form.youtube = this.youtube; //Pass our reference into the form (for saving username/login);
        // Modal: this handler returns only after the login form closes.
        form.ShowDialog(); //Show the form.
    }

    //Called when the user wants to upload the videos, should only be called if the user logged into
    //their YouTube account.
    private void btnVidsUpload_Click(object sender, System.EventArgs e) {

        //If a login ain't set; show an error-dialog; otherwise, show UploadForm.
        if( youtube.username == "" || youtube.password == "" ) {
                // Reached when either credential is an empty string, which is the case until the
                // login form has set both on the shared instance.
                MessageBox.Show("You didn't enter your YouTube login information.", "YouTube Login Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else if( lstVideos.Items.Count <= 0 ) {
                // Checked only after the credentials pass, so a user with no login and no videos
                // sees only the login error.
                MessageBox.Show("No videos to upload.", "No videos", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else {
            UploadForm form = new UploadForm(); //Create an UploadForm, where we will upload videos automatically.
            // Passes the list box's own item collection itself, not a snapshot of it.
            form.videos = this.lstVideos.Items; //This is the list of videos that we're going to upload.
            form.youtube = this.youtube; //This is our YouTube remote class.
            this.Hide(); //Hide this form.
            form.ShowDialog(); //Show the UploadForm.
            this.Show(); //Show this form again after they finish uploading.
        }
    }

    //Converts a video object into a AddVideoForm (allows edit capability).
    private AddVideoForm video2form( YouTubeVideo video ) {
        AddVideoForm form = new AddVideoForm();

        //Stick the video stuff into the form.
        form.txtVidPath.Text = video.filepath;
        form.txtVidTitle.Text = video.title;
        form.txtVidDesc.Text = video.description;
        form.txtVidTags.Text = video.tags;
        //Stick values into the combo boxes.
        form.cboVidCategory.SelectedIndex = form.cboVidCategory.FindString(video.category);
        form.cboVidRatings.SelectedIndex = form.cboVidRatings.FindString(video.ratings);
        form.cboVidEmbedding.SelectedIndex = form.cboVidEmbedding.FindString(video.embedding);
        form.cboVidComments.SelectedIndex = form.cboVidComments.FindString(video.comments); 
        form.cboVidResp.SelectedIndex = form.cboVidResp.FindString(video.vidresp); 
        return form;
    }

    //Converts an AddVideoForm into a video object.
    private YouTubeVideo form2video( AddVideoForm form ) {
        YouTubeVideo vid = new YouTubeVideo();

        //Dump form info into the video object.
        vid.filepath    = form.txtVidPath.Text;
        vid.title       = form.txtVidTitle.Text;
        vid.description = form.txtVidDesc.Text;
        vid.tags        = form.txtVidTags.Text;

        //Take the selected answer of each combo box.
        vid.category    = form.cboVidCategory.SelectedItem.ToString();
        // SelectedItem is null when a box has no selection, and ToString then throws. Both callers
        // catch that in their general Exception branch and show the unknown-error message.
        vid.ratings     = form.cboVidRatings.SelectedItem.ToString();
        vid.comments    = form.cboVidComments.SelectedItem.ToString();
        vid.embedding   = form.cboVidEmbedding.SelectedItem.ToString();
        vid.vidresp     = form.cboVidResp.SelectedItem.ToString();

        return vid;
    }

    //Called when the user selects any item in the context menus located on the main window (right-click on a video).
    private void ctmLstVideos_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
        ToolStripItem item = e.ClickedItem; //This is the item the user clicked on.

        // Matches the designer Name strings of the two menu items, so renaming an item in the
        // designer means changing the string here too.
        if( item.Name == "itmEditVideo" ) {
            // The click handlers never read their arguments, so passing null EventArgs is
            // harmless.
            btnVidEdit_Click(this, null); //Fire its click-handler.
        }
        else if( item.Name == "itmRemoveVideo" ) {
            btnVidDel_Click(this, null); //Fire its click-handler.
        }
    }

    }

}

namespace TubeCast.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Filled on the first read of ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null until Culture is set; lookups through this class then pass this value along.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation: the manager for the embedded resources is built on first access
                // and cached in the static field.
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TubeCast.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}

namespace TubeCast {
    /// <summary>
    /// Holds only the entry point.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before any control is created, so that the controls draw with visual
            // styles.
            Application.EnableVisualStyles();
            // Must be called before the first window is created; Windows Forms throws
            // InvalidOperationException if it comes later.
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the message loop until the main window closes. STAThread on Main is required
            // for the clipboard and common dialogs this loop relies on.
            Application.Run(new main());
        }
    }
}

namespace TubeCast {
    /// <summary>
    /// Serves both for adding and for editing a video. The main window sets and reads its public
    /// controls directly, instead of going through properties.
    /// </summary>
    public class AddVideoForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblVidTitle;
        private System.Windows.Forms.Label lblVidDesc;
        private System.Windows.Forms.Label lblVidTags;
        private System.Windows.Forms.Label lblVidCategory;
        private System.Windows.Forms.Button btnVidCancel;
        public System.Windows.Forms.TextBox txtVidPath;
        public System.Windows.Forms.TextBox txtVidTitle;
        public System.Windows.Forms.TextBox txtVidDesc;
        public System.Windows.Forms.TextBox txtVidTags;
        public System.Windows.Forms.ComboBox cboVidCategory;
        public System.Windows.Forms.Button btnVidAdd;
        public System.Windows.Forms.Label lblVidSel;
        public System.Windows.Forms.Button btnVidSel;
        /// <summary>
        /// Public so that the main window can show it before the form opens and read FileNames from
        /// it afterwards. Multiselect is turned on in InitializeComponent.
        /// </summary>
        public System.Windows.Forms.OpenFileDialog dlgOpen;
        private System.Windows.Forms.Label lblComments;
        private System.Windows.Forms.Label lblVidResp;
        private System.Windows.Forms.Label lblRatings;
        private System.Windows.Forms.Label lblEmbed;
        public System.Windows.Forms.ComboBox cboVidComments;
        public System.Windows.Forms.ComboBox cboVidResp;
        public System.Windows.Forms.ComboBox cboVidRatings;
        public System.Windows.Forms.ComboBox cboVidEmbedding;

        private System.ComponentModel.IContainer components = null;
        public AddVideoForm()
        {
            InitializeComponent();

            // Every combo box starts on its first item, so a new form always has a selection for
            // form2video to read.
            cboVidCategory.SelectedIndex  = 0;
            cboVidComments.SelectedIndex  = 0;
            cboVidEmbedding.SelectedIndex = 0;
            cboVidRatings.SelectedIndex   = 0;
            cboVidResp.SelectedIndex      = 0;
        }

        //Called when the user clicks the button to select the video.
        private void btnVidSel_Click(object sender, System.EventArgs e)
        {
            //Show the dialog, and if the user picked a video, put it into the textbox.
            if( dlgOpen.ShowDialog() == DialogResult.OK ){
                // With Multiselect on, FileName is the first of the chosen files, so only one path
                // is ever put into this field.
                txtVidPath.Text = dlgOpen.FileName; 
            }
        }

        //Called when the user clicks the 'AddVideo' button.
        private void btnVidAdd_Click(object sender, System.EventArgs e) {
            //Kind of basic validation stuff, we won't allow blank title or decription, nor will a video not be selected.
            if( txtVidTitle.Text == "" ) {
                // The checks run in order (title, description, path, tags), and only the first
                // empty field is reported. The form stays open because DialogResult is not set.
                MessageBox.Show("Title cannot be blank.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if( txtVidDesc.Text == "" ) {
                MessageBox.Show("Description cannot be blank.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if( txtVidPath.Text == "" ) {
                MessageBox.Show("Please select a video.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if( txtVidTags.Text == "" ) {
                MessageBox.Show("Tags cannot be blank.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                // Setting DialogResult is what makes ShowDialog return OK to the caller. The
                // Cancel button returns Cancel through its own DialogResult property.
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        
        


        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.txtVidPath = new System.Windows.Forms.TextBox();
            this.lblVidSel = new System.Windows.Forms.Label();
            this.btnVidSel = new System.Windows.Forms.Button();
            this.lblVidTitle = new System.Windows.Forms.Label();
            this.txtVidTitle = new System.Windows.Forms.TextBox();
            this.lblVidDesc = new System.Windows.Forms.Label();
            this.txtVidDesc = new System.Windows.Forms.TextBox();
            this.lblVidTags = new System.Windows.Forms.Label();
            this.txtVidTags = new System.Windows.Forms.TextBox();
            this.lblVidCategory = new System.Windows.Forms.Label();
            this.cboVidCategory = new System.Windows.Forms.ComboBox();
            this.btnVidAdd = new System.Windows.Forms.Button();
            this.btnVidCancel = new System.Windows.Forms.Button();
            this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.lblComments = new System.Windows.Forms.Label();
            this.cboVidComments = new System.Windows.Forms.ComboBox();
            this.lblVidResp = new System.Windows.Forms.Label();
            this.cboVidResp = new System.Windows.Forms.ComboBox();
            this.lblRatings = new System.Windows.Forms.Label();
            this.cboVidRatings = new System.Windows.Forms.ComboBox();
            this.lblEmbed = new System.Windows.Forms.Label();
            this.cboVidEmbedding = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // txtVidPath
            // 
            this.txtVidPath.Location = new System.Drawing.Point(99, 6);
            this.txtVidPath.Name = "txtVidPath";
            this.txtVidPath.Size = new System.Drawing.Size(237, 20);
            this.txtVidPath.TabIndex = 0;
            // 
            // lblVidSel
            // 
            this.lblVidSel.AutoSize = true;
            this.lblVidSel.Location = new System.Drawing.Point(56, 9);
            this.lblVidSel.Name = "lblVidSel";
            this.lblVidSel.Size = new System.Drawing.Size(37, 13);
            this.lblVidSel.TabIndex = 1;
            this.lblVidSel.Text = "Video:";
            // 
            // btnVidSel
            // 
            this.btnVidSel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVidSel.Location = new System.Drawing.Point(342, 4);
            this.btnVidSel.Name = "btnVidSel";
            this.btnVidSel.Size = new System.Drawing.Size(78, 23);
            this.btnVidSel.TabIndex = 0;
            this.btnVidSel.Text = "Browse";
            this.btnVidSel.UseVisualStyleBackColor = true;
            this.btnVidSel.Click += new System.EventHandler(this.btnVidSel_Click);
            // 
            // lblVidTitle
            // 
            this.lblVidTitle.AutoSize = true;
            this.lblVidTitle.Location = new System.Drawing.Point(63, 35);
            this.lblVidTitle.Name = "lblVidTitle";
            this.lblVidTitle.Size = new System.Drawing.Size(30, 13);
            this.lblVidTitle.TabIndex = 3;
            this.lblVidTitle.Text = "Title:";
            // 
            // txtVidTitle
            // 
            this.txtVidTitle.Location = new System.Drawing.Point(99, 32);
            this.txtVidTitle.MaxLength = 60;
            this.txtVidTitle.Name = "txtVidTitle";
            this.txtVidTitle.Size = new System.Drawing.Size(321, 20);
            this.txtVidTitle.TabIndex = 1;
            // 
            // lblVidDesc
            // 
            this.lblVidDesc.AutoSize = true;
            this.lblVidDesc.Location = new System.Drawing.Point(30, 57);
            this.lblVidDesc.Name = "lblVidDesc";
            this.lblVidDesc.Size = new System.Drawing.Size(63, 13);
            this.lblVidDesc.TabIndex = 5;
            this.lblVidDesc.Text = "Description:";
            // 
            // txtVidDesc
            // 
            this.txtVidDesc.Location = new System.Drawing.Point(99, 54);
            this.txtVidDesc.Multiline = true;
            this.txtVidDesc.Name = "txtVidDesc";
            this.txtVidDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtVidDesc.Size = new System.Drawing.Size(321, 89);
            this.txtVidDesc.TabIndex = 2;
            // 
            // lblVidTags
            // 
            this.lblVidTags.AutoSize = true;
            this.lblVidTags.Location = new System.Drawing.Point(59, 152);
            this.lblVidTags.Name = "lblVidTags";
            this.lblVidTags.Size = new System.Drawing.Size(34, 13);
            this.lblVidTags.TabIndex = 7;
            this.lblVidTags.Text = "Tags:";
            // 
            // txtVidTags
            // 
            this.txtVidTags.Location = new System.Drawing.Point(99, 149);
            this.txtVidTags.MaxLength = 120;
            this.txtVidTags.Name = "txtVidTags";
            this.txtVidTags.Size = new System.Drawing.Size(321, 20);
            this.txtVidTags.TabIndex = 3;
            // 
            // lblVidCategory
            // 
            this.lblVidCategory.AutoSize = true;
            this.lblVidCategory.Location = new System.Drawing.Point(41, 176);
            this.lblVidCategory.Name = "lblVidCategory";
            this.lblVidCategory.Size = new System.Drawing.Size(52, 13);
            this.lblVidCategory.TabIndex = 9;
            this.lblVidCategory.Text = "Category:";
            // 
            // cboVidCategory
            // 
            this.cboVidCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboVidCategory.FormattingEnabled = true;
            this.cboVidCategory.Items.AddRange(new object[] {
            "Autos & Vehicles",
            "Comedy",
            "Entertainment",
            "Film & Animation",
            "Gadgets & Games",
            "Howto & DIY",
            "Music",
            "News & Politics",
            "People & Blogs",
            "Pets & Animals",
            "Sports",
            "Travel & Places"});
            this.cboVidCategory.Location = new System.Drawing.Point(99, 173);
            this.cboVidCategory.Name = "cboVidCategory";
            this.cboVidCategory.Size = new System.Drawing.Size(321, 21);
            this.cboVidCategory.TabIndex = 4;
            // 
            // btnVidAdd
            // 
            this.btnVidAdd.Location = new System.Drawing.Point(258, 309);
            this.btnVidAdd.Name = "btnVidAdd";
            this.btnVidAdd.Size = new System.Drawing.Size(78, 23);
            this.btnVidAdd.TabIndex = 9;
            this.btnVidAdd.Text = "Add Video";
            this.btnVidAdd.UseVisualStyleBackColor = true;
            this.btnVidAdd.Click += new System.EventHandler(this.btnVidAdd_Click);
            // 
            // btnVidCancel
            // 
            this.btnVidCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnVidCancel.Location = new System.Drawing.Point(342, 309);
            this.btnVidCancel.Name = "btnVidCancel";
            this.btnVidCancel.Size = new System.Drawing.Size(78, 23);
            this.btnVidCancel.TabIndex = 10;
            this.btnVidCancel.Text = "Cancel";
            this.btnVidCancel.UseVisualStyleBackColor = true;
            // 
            // dlgOpen
            // 
            this.dlgOpen.Filter = "Videos|*.avi;*.mpg;*.mpeg;*.wmv;*.mov;*.mp4|All files|*.*";
            this.dlgOpen.Multiselect = true;
            this.dlgOpen.Title = "Select a video";
            // 
            // lblComments
            // 
            this.lblComments.AutoSize = true;
            this.lblComments.Location = new System.Drawing.Point(34, 203);
            this.lblComments.Name = "lblComments";
            this.lblComments.Size = new System.Drawing.Size(59, 13);
            this.lblComments.TabIndex = 11;
            this.lblComments.Text = "Comments:";
            // 
            // cboVidComments
            // 
            this.cboVidComments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboVidComments.FormattingEnabled = true;
            this.cboVidComments.Items.AddRange(new object[] {
            "Allow comments to be added automatically.",
            "Yes, allow comments after I approve them. Friends can add automatically.",
            "Yes, allow comments after I approve them.",
            "No, don\'t allow comments."});
            this.cboVidComments.Location = new System.Drawing.Point(99, 200);
            this.cboVidComments.Name = "cboVidComments";
            this.cboVidComments.Size = new System.Drawing.Size(321, 21);
            this.cboVidComments.TabIndex = 12;
            // 
            // lblVidResp
            // 
            this.lblVidResp.AutoSize = true;
            this.lblVidResp.Location = new System.Drawing.Point(5, 230);
            this.lblVidResp.Name = "lblVidResp";
            this.lblVidResp.Size = new System.Drawing.Size(88, 13);
            this.lblVidResp.TabIndex = 13;
            this.lblVidResp.Text = "Video responses:";
            // 
            // cboVidResp
            // 
            this.cboVidResp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboVidResp.FormattingEnabled = true;
            this.cboVidResp.Items.AddRange(new object[] {
            "Yes, allow video responses to be added automatically.",
            "Yes, allow video responses after I approve them.",
            "No, don\'t allow allow video responses."});
            this.cboVidResp.Location = new System.Drawing.Point(99, 227);
            this.cboVidResp.Name = "cboVidResp";
            this.cboVidResp.Size = new System.Drawing.Size(321, 21);
            this.cboVidResp.TabIndex = 14;
            // 
            // lblRatings
            // 
            this.lblRatings.AutoSize = true;
            this.lblRatings.Location = new System.Drawing.Point(47, 258);
            this.lblRatings.Name = "lblRatings";
            this.lblRatings.Size = new System.Drawing.Size(46, 13);
            this.lblRatings.TabIndex = 15;
            this.lblRatings.Text = "Ratings:";
            // 
            // cboVidRatings
            // 
            this.cboVidRatings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboVidRatings.FormattingEnabled = true;
            this.cboVidRatings.Items.AddRange(new object[] {
            "Yes, allow this video to be rated by others.",
            "No, don\'t allow this video to be rated."});
            this.cboVidRatings.Location = new System.Drawing.Point(99, 255);
            this.cboVidRatings.Name = "cboVidRatings";
            this.cboVidRatings.Size = new System.Drawing.Size(321, 21);
            this.cboVidRatings.TabIndex = 16;
            // 
            // lblEmbed
            // 
            this.lblEmbed.AutoSize = true;
            this.lblEmbed.Location = new System.Drawing.Point(30, 285);
            this.lblEmbed.Name = "lblEmbed";
            this.lblEmbed.Size = new System.Drawing.Size(63, 13);
            this.lblEmbed.TabIndex = 17;
            this.lblEmbed.Text = "Embedding:";
            // 
            // cboVidEmbedding
            // 
            this.cboVidEmbedding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboVidEmbedding.FormattingEnabled = true;
            this.cboVidEmbedding.Items.AddRange(new object[] {
            "Yes, external sites may embed and play this video.",
            "No, external sites may NOT embed and play this video."});
            this.cboVidEmbedding.Location = new System.Drawing.Point(99, 282);
            this.cboVidEmbedding.Name = "cboVidEmbedding";
            this.cboVidEmbedding.Size = new System.Drawing.Size(321, 21);
            this.cboVidEmbedding.TabIndex = 18;
            // 
            // AddVideoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(432, 339);
            this.Controls.Add(this.cboVidEmbedding);
            this.Controls.Add(this.lblEmbed);
            this.Controls.Add(this.cboVidRatings);
            this.Controls.Add(this.lblRatings);
            this.Controls.Add(this.cboVidResp);
            this.Controls.Add(this.lblVidResp);
            this.Controls.Add(this.cboVidComments);
            this.Controls.Add(this.lblComments);
            this.Controls.Add(this.btnVidCancel);
            this.Controls.Add(this.btnVidAdd);
            this.Controls.Add(this.cboVidCategory);
            this.Controls.Add(this.lblVidCategory);
            this.Controls.Add(this.txtVidTags);
            this.Controls.Add(this.lblVidTags);
            this.Controls.Add(this.txtVidDesc);
            this.Controls.Add(this.lblVidDesc);
            this.Controls.Add(this.txtVidTitle);
            this.Controls.Add(this.lblVidTitle);
            this.Controls.Add(this.btnVidSel);
            this.Controls.Add(this.lblVidSel);
            this.Controls.Add(this.txtVidPath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddVideoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add A Video";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

namespace TubeCast {
    //This class is used for reporting upload progress to the UploadForm.
    public class UploadProgressEventArgs : EventArgs {
        /// <summary>
        /// All four fields are set once in the constructor and are read-only after that.
        /// </summary>
        public readonly int BytesSent;
        public readonly int FileSize;
        public readonly string FilePath;
        public readonly int UploadSpeed;
        public UploadProgressEventArgs( string file, int sent, int size, DateTime timestamp ) {
            BytesSent = sent;
            FileSize = size;
            FilePath = file;

            // The timestamp should be local time like DateTime.Now, or the difference is off by
            // the UTC offset. Elapsed time is cut down to whole seconds, so any call made less
            // than a second after the timestamp gives 0 here.
            int secs = (int)(DateTime.Now - timestamp).TotalSeconds;

            // Covers the first second of an upload, when the truncated elapsed time is still zero.
            if( secs == 0 ) {
                UploadSpeed = 0; //Can't divide by 0.
            }
            else {
                // Integer bytes per second. Example: 5,000,000 bytes sent with 4.7 seconds elapsed
                // truncates to 4 seconds and gives 1,250,000.
                UploadSpeed = sent/secs;
            }
        }
    }
}
