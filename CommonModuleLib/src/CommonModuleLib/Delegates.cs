/*
 * Declares two callbacks: one taking cameras, frame bytes, request and control values, and one
 * parameterless.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;

namespace CommonModuleLib
{
    public delegate void Del_TalkMediaData(List<Camera> camlist, Byte[] btFrame, REQ_TYPE reqType, MEDIA_CONTROL mediaControl);
    public delegate void Del_StopSound();
}
