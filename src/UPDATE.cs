/*
 * Updates one or more programs kept in this executable's own folder. When the form is first shown,
 * it makes sure only one copy of the updater runs, then chooses the targets: the single file named
 * on the first line of Program.txt, or else whichever of five fixed candidates are present. For
 * each target it asks running copies to close, deletes the old file, and downloads a replacement
 * of the same name from a URL built from that name. The fields link, luu, hoanthanh and loi are
 * set per target and shared between update() and the download callbacks. After a successful
 * download, an automatic button click starts the updated program.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Reflection;

namespace Update
{
    public partial class UPDATE : Form
    {
        // Lấy link
        private String link = "";
        /// <summary>
        /// Full local path of the download target; it is set before each update() call and also
        /// appears in error titles.
        /// </summary>
        String luu = "";
        /// <summary>
        /// File name read from Program.txt. The button click launches it, and an empty value means
        /// the fixed fallback program is launched instead.
        /// </summary>
        String program_up = "";
        /// <summary>
        /// Seconds spent waiting in End_Task, shown in lbl_count. It returns to 0 when End_Task
        /// finishes.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Directory of the running assembly. Every file this form reads, deletes, downloads or
        /// launches is built under it with a backslash separator.
        /// </summary>
        String Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Stays 0 while a download runs and becomes 1 in the completion callback; update() polls
        /// it.
        /// </summary>
        int hoanthanh = 0;
        /// <summary>
        /// Error from the most recently completed download, or null; update() rethrows it.
        /// </summary>
        Exception loi = null;

        public UPDATE()
        {
            InitializeComponent();
        }
        private void UPDATE_Shown(object sender, EventArgs e)
        {
            // The mutex name comes from the type name, so a second copy of this form finds result
            // false and closes before touching any files.
            String mutexName = this.GetType().Name;
            bool result;
            var mutex = new System.Threading.Mutex(true, mutexName, out result);
            if (!result) { Close(); return; }
            lay_thong_tin();
        }
        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Download events are raised off the form thread, so BeginInvoke queues the UI work;
            // update() keeps that queue serviced with DoEvents.
            this.BeginInvoke(new MethodInvoker(() => {
                double bytesIn = e.BytesReceived;
                double totalBytes = e.TotalBytesToReceive;
                // Example: 512 of 2048 bytes gives 25. When the total is unknown or zero, the
                // value stays 0 instead of dividing.
                double percentage = totalBytes > 0 ? bytesIn / totalBytes * 100 : 0;
                lbl_st2.Text = "Downloaded: " + (int)percentage + "% - " + e.BytesReceived.ToString() + " of " + e.TotalBytesToReceive.ToString();
                this.progressBar1.Value = (int)percentage;
            }));
        }
        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            this.BeginInvoke(new MethodInvoker(() =>
            {
                // Both fields are set in the same queued callback, so once update() sees hoanthanh
                // == 1, loi already holds this download's result.
                loi = e.Error;
                hoanthanh = 1;
            }));            
        }
        public void lay_thong_tin()
        {
            String Filetong = "";
            // The Program.txt branch updates only the program named on its first line. The else
            // branch tests the five candidates separately, so it may update several of them one
            // after another.
            if (File.Exists(Folder_Path + "\\Program.txt"))
            {
                try
                {
                    String fileSource = Folder_Path + "\\Program.txt";
                    string[] lines = File.ReadAllLines(fileSource);
                    // An empty Program.txt does nothing, and the form stays open.
                    if (lines.Length > 0)
                    {
                        Filetong = lines[0];
                        try
                        {
                            program_up = Filetong;
                            // kiểm xem có còn tồn tại hay ko
                            Process[] procTime = Process.GetProcessesByName(Filetong.Replace(".exe", ""));
                            if (procTime.Length != 0)
                            {
                                End_Task(Filetong.Replace(".exe", ""));
                            }
                        }
                        catch (Exception e4)
                        {
                            MessageBox.Show("Lỗi: E5: " + e4.Message + " - " + Folder_Path, "UPDATE");
                        }
                        luu = Folder_Path + "\\" + Filetong;
                        link = "http://updates.example/UPDATE/" + Filetong;
                        lbl_st.Text = "CẬP NHẬT PHẦN MỀM " + Filetong.ToUpper();

                        // The old copy is removed before the download writes to the same path. The
                        // form closes after update() returns, whether the download succeeded or
                        // its error was shown.
                        delete(Filetong);
                        update();
                        this.Close();
                    }
                }
                catch (Exception e2)
                {
                    MessageBox.Show("Lỗi: E6: " + e2.Message + " - " + Folder_Path, "UPDATE");
                }
            }
            else {
                // In this branch program_up stays empty, so each automatic click after a
                // successful download launches the fallback program rather than the one just
                // updated.
                if (File.Exists(Folder_Path + "\\XML_4210_CHECK.exe"))
                {
                    Filetong = "XML_4210_CHECK.exe";
                    End_Task(Filetong);
                    delete(Filetong);
                    luu = Folder_Path + "\\" + Filetong;
                    link = "http://updates.example/UPDATE/" + Filetong;
                    lbl_st.Text = "CẬP NHẬT PHẦN MỀM " + Filetong.ToUpper();

                    // update
                    update();
                }
                // These checks use a wildcard, so any file with this base name starts the update,
                // even if the .exe itself is absent.
                if (Directory.GetFiles(Folder_Path, "Xem_gio.*").Length > 0)
                {
                    Filetong = "Xem_gio.exe";
                    End_Task(Filetong);
                    delete(Filetong);
                    luu = Folder_Path + "\\" + Filetong;
                    link = "http://updates.example/UPDATE/" + Filetong;
                    lbl_st.Text = "CẬP NHẬT PHẦN MỀM " + Filetong.ToUpper();


                    // update
                    update();
                }
                if (Directory.GetFiles(Folder_Path, "HTML_TO_DATA.*").Length > 0)
                {
                    Filetong = "HTML_TO_DATA.exe";
                    End_Task(Filetong);
                    delete(Filetong);
                    luu = Folder_Path + "\\" + Filetong;
                    link = "http://updates.example/UPDATE/" + Filetong;
                    lbl_st.Text = "CẬP NHẬT PHẦN MỀM " + Filetong.ToUpper();

                    // update
                    update();

                }
                if (File.Exists(Folder_Path + "\\QuanLyNhan_luc.exe"))
                {
                    Filetong = "QuanLyNhan_luc.exe";
                    End_Task(Filetong);
                    delete(Filetong);
                    luu = Folder_Path + "\\" + Filetong;
                    link = "http://updates.example/UPDATE/" + Filetong;
                    lbl_st.Text = "Thực hiện cập nhật " + Filetong.ToUpper();

                    // update
                    update();
                }
                if (File.Exists(Folder_Path + "\\KiemTraDuLieu130.exe"))
                {
                    Filetong = "KiemTraDuLieu130.exe";
                    End_Task(Filetong);
                    delete(Filetong);
                    luu = Folder_Path + "\\" + Filetong;
                    link = "http://updates.example/UPDATE/" + Filetong;
                    lbl_st.Text = "Thực hiện cập nhật " + Filetong.ToUpper();

                    // update
                    update();
                }
            }
        }
        public void update()
        {
            // The flag is reset so the wait loop below blocks until this download's own completion
            // callback runs.
            hoanthanh = 0;
            try
            {
                // The worker thread only starts the asynchronous download and exits. The handlers
                // marshal their own work, so it does not matter which thread raises the events.
                System.Threading.Thread update_thread = new Thread(() =>
                {
                    WebClient client = new WebClient();
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
                    client.DownloadFileAsync(new Uri(link), luu);
                });
                update_thread.Start();

                // Without DoEvents the queued completion callback could never run on this thread,
                // hoanthanh would stay 0, and the loop would not end.
                while (hoanthanh == 0)
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();
                }
                // Rethrowing sends the download error to the E3 message box below.
                if (loi != null) throw loi;

                lbl_st2.Text = "Completed";
                this.button_update.Enabled = true;
                // PerformClick raises Click only for a button that can be selected, which is why
                // the button is enabled first.
                this.button_update.PerformClick();
            }
            catch (Exception e2)
            {
                MessageBox.Show("Lỗi: E3: " + e2.Message + " - " + Folder_Path, "UPDATE " + luu);
            }
        }
        /// <summary>
        /// Asks each matching process to close through its main window, without killing it. It then
        /// waits until no process of that name remains, counting seconds on screen, and pauses two
        /// more seconds before returning.
        /// </summary>
        public void End_Task(String phan_mem)
        {
            try
            {
                // kiểm xem có còn tồn tại hay ko
                Process[] procTime = Process.GetProcessesByName(phan_mem.Replace(".exe", ""));
                if (procTime.Length != 0)
                {
                    foreach (Process proc in procTime)
                    {
                        if (proc.ProcessName == phan_mem.Replace(".exe", ""))
                            proc.CloseMainWindow();
                    }
                    this.lbl_st.Text = "Thực hiện thoát phần mềm " + phan_mem;

                    // lôp phụ update
                    while (Process.GetProcessesByName(phan_mem.Replace(".exe", "")).Length != 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                        Application.DoEvents();
                        count = count + 1;
                        this.lbl_count.Text = count.ToString();
                    }
                    System.Threading.Thread.Sleep(2000);
                    Application.DoEvents();
                }
                // The counter is cleared here, so each call counts from zero.
                count = 0;
            }
            catch (Exception e2)
            {
                MessageBox.Show("Lỗi: E1: " + e2.Message + " - " + Folder_Path, "UPDATE" + phan_mem);
            }
        }
        private void button_update_Click(object sender, EventArgs e)
        {

            // An empty value means the fixed-candidate branch ran, so the fallback program is
            // launched if it is present.
            if (program_up == "")
            {
                program_up = "KiemTraDuLieu130.exe";
            }
            // mở phần mềm lên
            if (File.Exists(Folder_Path + "\\" + program_up))
            {
                System.Threading.Thread.Sleep(2000);
                Application.DoEvents();
                Process.Start(Folder_Path + "\\" + program_up);
            }
        }
        /// <summary>
        /// Removes the old file before a download. For Xem_gio.exe its .config file is also
        /// deleted, and failures there are ignored.
        /// </summary>
        public void delete(String file)
        {
            // kiểm tra update khác
            if (file == "Xem_gio.exe")
            {
                String file1 = "Xem_gio.exe.config";
                if (File.Exists(Folder_Path + "\\" + file1))
                {
                    try
                    {
                        File.Delete(Folder_Path + "\\" + file1);
                        System.Threading.Thread.Sleep(1000);
                        Application.DoEvents();
                    }
                    catch
                    {
                    }
                }
            }

            try
            {
                if (File.Exists(Folder_Path + "\\" + file))
                {
                    try
                    {
                        File.Delete(Folder_Path + "\\" + file);
                        this.lbl_st.Text = "Thực hiện cập nhật phần mềm " + file;
                        // Waits until the file system no longer reports the file.
                        while (File.Exists(Folder_Path + "\\" + file))
                        {
                            System.Threading.Thread.Sleep(1000);
                            Application.DoEvents();
                        }
                    }
                    catch
                    {
                        // If the delete throws, the file is renamed to delete.exe and deleted
                        // under that name. If the rename fails too, the error is swallowed after a
                        // three-second pause.
                        try
                        {
                            // kiểm tra file update còn ko
                            if (File.Exists(Folder_Path + "\\delete.exe"))
                            {
                                File.Delete(Folder_Path + "\\delete.exe");
                            }
                            // đổi lại tên để xóa
                            File.Move(Folder_Path + "\\" + file, Folder_Path + "\\delete.exe");
                            File.Delete(Folder_Path + "\\delete.exe");
                        }
                        catch (Exception)
                        {
                            System.Threading.Thread.Sleep(3000);
                            Application.DoEvents();
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                MessageBox.Show("Lỗi: E2.2: " + e2.Message + " - " + Folder_Path, "UPDATE " + file);
            }

        }
    }
}
