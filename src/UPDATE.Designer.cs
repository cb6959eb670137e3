namespace Update
{
    partial class UPDATE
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UPDATE));
            this.lbl_st = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbl_st2 = new System.Windows.Forms.Label();
            this.button_update = new System.Windows.Forms.Button();
            this.lbl_count = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_st
            // 
            this.lbl_st.AutoSize = true;
            this.lbl_st.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_st.ForeColor = System.Drawing.Color.Blue;
            this.lbl_st.Location = new System.Drawing.Point(13, 13);
            this.lbl_st.Name = "lbl_st";
            this.lbl_st.Size = new System.Drawing.Size(194, 20);
            this.lbl_st.TabIndex = 0;
            this.lbl_st.Text = "CẬP NHẬT PHẦN MỀM";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(13, 40);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(429, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // lbl_st2
            // 
            this.lbl_st2.AutoSize = true;
            this.lbl_st2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_st2.ForeColor = System.Drawing.Color.Blue;
            this.lbl_st2.Location = new System.Drawing.Point(9, 71);
            this.lbl_st2.Name = "lbl_st2";
            this.lbl_st2.Size = new System.Drawing.Size(62, 20);
            this.lbl_st2.TabIndex = 0;
            this.lbl_st2.Text = "Status";
            // 
            // button_update
            // 
            this.button_update.Enabled = false;
            this.button_update.Location = new System.Drawing.Point(185, 91);
            this.button_update.Name = "button_update";
            this.button_update.Size = new System.Drawing.Size(75, 23);
            this.button_update.TabIndex = 2;
            this.button_update.Text = "Thoát";
            this.button_update.UseVisualStyleBackColor = true;
            this.button_update.Click += new System.EventHandler(this.button_update_Click);
            // 
            // lbl_count
            // 
            this.lbl_count.AutoSize = true;
            this.lbl_count.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_count.ForeColor = System.Drawing.Color.Red;
            this.lbl_count.Location = new System.Drawing.Point(422, 97);
            this.lbl_count.Name = "lbl_count";
            this.lbl_count.Size = new System.Drawing.Size(22, 16);
            this.lbl_count.TabIndex = 0;
            this.lbl_count.Text = "00";
            // 
            // UPDATE
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 122);
            this.Controls.Add(this.button_update);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lbl_count);
            this.Controls.Add(this.lbl_st2);
            this.Controls.Add(this.lbl_st);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UPDATE";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CẬP NHẬT";
            this.Shown += new System.EventHandler(this.UPDATE_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbl_st;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lbl_st2;
        private System.Windows.Forms.Button button_update;
        private System.Windows.Forms.Label lbl_count;
    }
}
