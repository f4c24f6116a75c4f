/*
 * Builds a panorama picture from a PTZ camera on a worker thread. SetCreatePanoramaPath checks the
 * layout's pan and tilt settings and picks the output folder. StartCreatePanoramaLayout then runs
 * Create, which for each tilt row and pan column sends an absolute move through the request
 * delegate and waits until OnResponse signals the move's answer or a timeout passes. It then takes
 * a shot through del_ImageCapture and draws it into one large bitmap saved as PanoramaMap.jpg.
 * Progress and the outcome go out through the del_ callbacks, all called on that worker thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;

namespace PanoramaLayout
{
    /// <summary>
    /// A shot of the camera: BGRA rows of m_nWidth pixels.
    /// </summary>
    public class PanoImage
    {
        /// <summary>
        /// Packed with 4 bytes per pixel and no row padding: row y starts at y × m_nWidth × 4, so
        /// the array must hold at least m_nWidth × m_nHeight × 4 bytes.
        /// </summary>
        public byte[] m_btFrame;
        public int m_nBufferSize;
        public int m_nWidth;
        public int m_nHeight;
    }

    /// <summary>
    /// How far the making of a panorama image has come, or why it failed.
    /// </summary>
    public class PanoProgressInfo
    {
        public enum ERROR_CODE
        {
            NONE,
            FOCAL_LENGTH_CALCULATE_FAIL,
            INIT_PANORAMA_FAIL,
            ADD_IMAGE_FAIL,
            GET_PANORAMA_IMAGE_FAIL,
        }

        public enum ProgressStatus
        {
            FOCAL_CALCULATING,
            ADDING_IMAGES,
            CREATING_IMAGES,
            IMAGE_CREATED,
        }

        public ERROR_CODE ErrorCode;
        /// <summary>
        /// Create reports FOCAL_CALCULATING at 0 percent, ADDING_IMAGES up to 90, CREATING_IMAGES
        /// at 95 and IMAGE_CREATED at 100. On failure ErrorCode is set and the last status is kept.
        /// </summary>
        public ProgressStatus progressStat;
        public int nCurrentImageIndex;
        public int nTotalImageCount;
        public int nPerProgress;
    }

    /// <summary>
    /// Makes the picture of a panorama layout: turns the PTZ camera through the pan and tilt range
    /// of the layout step by step, takes a shot at each stop, and lays the shots side by side
    /// (tilt rows, pan columns) into PanoramaMap.jpg of the layout's folder.
    /// </summary>
    public class PanoramaLayoutMediator
    {
        /// <summary>
        /// The checks combine their results, so pan and tilt-step faults together give 0x1 | 0x8 =
        /// 0x9.
        /// </summary>
        [Flags]
        public enum PanoramaInfoErrorCode
        {
            NONE = 0,
            PAN_ANGLE_ERR = 0x1,
            PAN_INTERVAL_ERR = 0x2,
            TILT_ANGLE_ERR = 0x4,
            TILT_INTERVAL_ERR = 0x8,
        }

        /// <summary>
        /// Milliseconds the camera is given to reach a stop before the shot is taken.
        /// </summary>
        private const int MOVE_WAIT_MS = 3000;

        /// <summary>
        /// Given the camera GUID, this returns one shot, or null to stop the run with
        /// ADD_IMAGE_FAIL.
        /// </summary>
        public Func<Guid, PanoImage> del_ImageCapture;
        public Action<bool> del_RevProgressPanoImage;
        public Action<bool> del_EndCreatePanoLayout;
        public Action<PanoProgressInfo> del_SendProgressInfo;

        private readonly DeleRequest m_DeleRequest;
        /// <summary>
        /// Auto-reset: each Set releases one WaitOne and is then cleared, so every move needs its
        /// own answer.
        /// </summary>
        private readonly AutoResetEvent m_evtMoved = new AutoResetEvent(false);
        private string m_strPath = AppDomain.CurrentDomain.BaseDirectory;
        private Thread m_thCreate;
        /// <summary>
        /// Volatile so the worker thread sees a stop written by another thread.
        /// </summary>
        private volatile bool m_bStop;

        public PanoramaLayoutMediator(DeleRequest deleRequest)
        {
            m_DeleRequest = deleRequest;
        }

        /// <summary>
        /// The folder of the layout's panorama pictures.
        /// </summary>
        public string GetFilePath()
        {
            return m_strPath;
        }

        /// <summary>
        /// Checks the range and steps of the layout (pan 0 to 360 degrees, tilt -90 to 90, each a
        /// start below its end and a step within the range) and takes the layout's folder. The
        /// errors found are returned together.
        /// </summary>
        public PanoramaInfoErrorCode SetCreatePanoramaPath(Layout info, bool bIsManualInput)
        {
            Layout.Panorama pano = info.m_PanoramaInfo;
            PanoramaInfoErrorCode nErr = PanoramaInfoErrorCode.NONE;
            // The pan must lie within 0 to 360 with start strictly below end. For tilt, start may
            // equal end, which gives a single row.
            if (pano.m_nStartPanAngle < 0 || pano.m_nEndPanAngle > 360 || pano.m_nStartPanAngle >= pano.m_nEndPanAngle)
                nErr |= PanoramaInfoErrorCode.PAN_ANGLE_ERR;
            if (pano.m_nPanMoveValue <= 0 || pano.m_nPanMoveValue > pano.m_nEndPanAngle - pano.m_nStartPanAngle)
                nErr |= PanoramaInfoErrorCode.PAN_INTERVAL_ERR;
            if (pano.m_nStartTiltAngle < -90 || pano.m_nEndTiltAngle > 90 || pano.m_nStartTiltAngle > pano.m_nEndTiltAngle)
                nErr |= PanoramaInfoErrorCode.TILT_ANGLE_ERR;
            // When the tilt start equals its end, any positive step passes, because the range
            // check is skipped for a zero-width range.
            if (pano.m_nTiltMoveValue <= 0 || (pano.m_nEndTiltAngle > pano.m_nStartTiltAngle && pano.m_nTiltMoveValue > pano.m_nEndTiltAngle - pano.m_nStartTiltAngle))
                nErr |= PanoramaInfoErrorCode.TILT_INTERVAL_ERR;
            // The folder is set even when errors are returned, so GetFilePath reflects the last
            // layout checked.
            m_strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Panorama", info.Uuid.ToString());
            return nErr;
        }

        /// <summary>
        /// Starts making the picture on a thread of its own; the shots are nWidth x nHeight.
        /// </summary>
        public void StartCreatePanoramaLayout(Layout info, int nWidth, int nHeight)
        {
            // Any earlier run is stopped and joined before the flag is cleared. Clearing it first
            // would let the old thread keep going.
            StopCreatePanoramaLayout();
            m_bStop = false;
            m_thCreate = new Thread(() => Create(info.m_PanoramaInfo, Math.Max(1, nWidth), Math.Max(1, nHeight))) { IsBackground = true };
            m_thCreate.Start();
        }

        public void StopCreatePanoramaLayout()
        {
            m_bStop = true;
            m_evtMoved.Set();
            // The event is set to wake a worker waiting on a move. A callback running on the
            // worker itself may call this, and a thread cannot Join itself, so the join is skipped
            // then.
            if (m_thCreate != null && m_thCreate != Thread.CurrentThread)
                m_thCreate.Join();
            m_thCreate = null;
        }

        /// <summary>
        /// The camera's answer to a move: the shot at that stop can be taken.
        /// </summary>
        public void OnResponse(RequestObj ResObj)
        {
            // Only answers to absolute moves release the wait; other answers are ignored.
            if (ResObj.m_nCommand == REQ_TYPE.SET_PTZ_ABS_MOVE)
                m_evtMoved.Set();
        }

        /// <summary>
        /// The bitmap's pixels as BGRA rows.
        /// </summary>
        public byte[] ConvertBGRAImage(Bitmap image)
        {
            byte[] btBuffer = new byte[image.Width * image.Height * 4];
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // LockBits as 32bpp ARGB gives bytes in B, G, R, A order. Rows are copied one by one
            // because Stride may differ from Width × 4, so a 640 × 480 image gives 2560 packed
            // bytes per row and 1,228,800 bytes in all.
            for (int y = 0; y < image.Height; y++)
                Marshal.Copy(data.Scan0 + y * data.Stride, btBuffer, y * image.Width * 4, image.Width * 4);
            image.UnlockBits(data);
            return btBuffer;
        }

        private void Create(Layout.Panorama pano, int nWidth, int nHeight)
        {
            List<int> lstPan = Steps(pano.m_nStartPanAngle, pano.m_nEndPanAngle, pano.m_nPanMoveValue);
            List<int> lstTilt = Steps(pano.m_nStartTiltAngle, pano.m_nEndTiltAngle, pano.m_nTiltMoveValue);
            // For pan 0 to 360 by 90 (0, 90, 180, 270, 360) and tilt 0 to 0, there are 5 × 1 = 5
            // shots.
            PanoProgressInfo progress = new PanoProgressInfo { nTotalImageCount = lstPan.Count * lstTilt.Count };
            Report(progress, PanoProgressInfo.ProgressStatus.FOCAL_CALCULATING, 0);

            Directory.CreateDirectory(m_strPath);
            using (Bitmap panorama = new Bitmap(nWidth * lstPan.Count, nHeight * lstTilt.Count, PixelFormat.Format32bppArgb))
            using (Graphics graphics = Graphics.FromImage(panorama))
            {
                for (int row = 0; row < lstTilt.Count; row++)
                {
                    for (int col = 0; col < lstPan.Count; col++)
                    {
                        // A stop ends the run before the next move without calling
                        // del_EndCreatePanoLayout; the using blocks still dispose the bitmaps.
                        if (m_bStop)
                            return;
                        PtzCtrl ptzCtrl = new PtzCtrl { Uuid = pano.m_nPanoramaCamGUID, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_PTZ, m_nAction = PTZ_ACTION.PTZ_ACTION_ABS_MOVE, m_fPan = lstPan[col], m_fTilt = lstTilt[row], m_nSpeed = 50 };
                        RequestObj ReqObj = new RequestObj(REQ_TYPE.SET_PTZ_ABS_MOVE, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION);
                        ReqObj.m_lstData.Add(ptzCtrl);
                        m_DeleRequest(ref ReqObj);
                        // The shot is taken after the answer arrives or after 3 seconds, whichever
                        // comes first, even when no answer came.
                        m_evtMoved.WaitOne(MOVE_WAIT_MS);

                        PanoImage shot = del_ImageCapture == null ? null : del_ImageCapture(pano.m_nPanoramaCamGUID);
                        if (shot == null || shot.m_btFrame == null)
                        {
                            Fail(progress, PanoProgressInfo.ERROR_CODE.ADD_IMAGE_FAIL);
                            return;
                        }
                        using (Bitmap image = ToBitmap(shot))
                            graphics.DrawImage(image, col * nWidth, row * nHeight, nWidth, nHeight);
                        progress.nCurrentImageIndex = row * lstPan.Count + col + 1;
                        // Integer percent of the 0–90 band: the 3rd of 5 shots gives 90 × 3 / 5 =
                        // 54.
                        Report(progress, PanoProgressInfo.ProgressStatus.ADDING_IMAGES, 90 * progress.nCurrentImageIndex / progress.nTotalImageCount);
                    }
                    // Saving after each tilt row leaves a partial picture on disk as the rows come
                    // in.
                    panorama.Save(Path.Combine(m_strPath, "PanoramaMap.jpg"), ImageFormat.Jpeg);
                    if (del_RevProgressPanoImage != null)
                        del_RevProgressPanoImage(true);
                }
                Report(progress, PanoProgressInfo.ProgressStatus.CREATING_IMAGES, 95);
                panorama.Save(Path.Combine(m_strPath, "PanoramaMap.jpg"), ImageFormat.Jpeg);
            }
            Report(progress, PanoProgressInfo.ProgressStatus.IMAGE_CREATED, 100);
            if (del_EndCreatePanoLayout != null)
                del_EndCreatePanoLayout(true);
        }

        private static List<int> Steps(int nStart, int nEnd, int nStep)
        {
            List<int> lstStep = new List<int>();
            // The step is raised to at least 1 so the loop always advances. The end is included
            // only when it falls on a step: 0 to 100 by 30 gives 0, 30, 60, 90. When start is
            // above end, the list is empty.
            for (int n = nStart; n <= nEnd; n += Math.Max(1, nStep))
                lstStep.Add(n);
            return lstStep;
        }

        private static Bitmap ToBitmap(PanoImage shot)
        {
            Bitmap image = new Bitmap(shot.m_nWidth, shot.m_nHeight, PixelFormat.Format32bppArgb);
            BitmapData data = image.LockBits(new Rectangle(0, 0, shot.m_nWidth, shot.m_nHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Each packed source row of Width × 4 bytes goes to its stride-aligned place in the
            // bitmap; a shorter buffer makes Marshal.Copy throw.
            for (int y = 0; y < shot.m_nHeight; y++)
                Marshal.Copy(shot.m_btFrame, y * shot.m_nWidth * 4, data.Scan0 + y * data.Stride, shot.m_nWidth * 4);
            image.UnlockBits(data);
            return image;
        }

        private void Report(PanoProgressInfo progress, PanoProgressInfo.ProgressStatus nStatus, int nPercent)
        {
            // One progress object is reused for the whole run, so a receiver that keeps it sees
            // later updates.
            progress.progressStat = nStatus;
            progress.nPerProgress = nPercent;
            if (del_SendProgressInfo != null)
                del_SendProgressInfo(progress);
        }

        private void Fail(PanoProgressInfo progress, PanoProgressInfo.ERROR_CODE nError)
        {
            progress.ErrorCode = nError;
            if (del_SendProgressInfo != null)
                del_SendProgressInfo(progress);
            if (del_EndCreatePanoLayout != null)
                del_EndCreatePanoLayout(false);
        }
    }
}
