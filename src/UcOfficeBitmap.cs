/*
 * Serves an in-memory image byte array to COM as an IStream. Stat reports the array length as the
 * stream size, and Read copies bytes from the start of the array.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SolvaRia.IMProvider;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeBitmap : IStream
{
    private STATSTG _statStG;
    private byte[] _byteArray;

    /// <summary>
    /// Keeps the image file's bytes and describes them as a stream of that size.
    /// </summary>
    internal UcOfficeBitmap(object image)
    {
        // The cast throws InvalidCastException for any image that is not a byte[]. A null image
        // passes the cast and then fails on Length in the next line.
        _byteArray = (byte[])image;
        _statStG = new STATSTG { cbSize = _byteArray.Length, type = 2 };
    }

    public void Clone(out IStream ppstm)
    {
        throw new NotImplementedException();
    }

    public void Commit(int grfCommitFlags)
    {
        throw new NotImplementedException();
    }

    public void CopyTo(IStream pstm, long cb, nint pcbRead, nint pcbWritten)
    {
        throw new NotImplementedException();
    }

    public void LockRegion(long libOffset, long cb, int dwLockType)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// No read position is kept: every call copies from offset zero, so repeated calls return the
    /// same leading bytes. Example: a 1000-byte image read with cb 1000 fills pv and writes 1000 to
    /// pcbRead, while cb 1001 throws IndexOutOfRangeException.
    /// </summary>
    public void Read(byte[] pv, int cb, nint pcbRead)
    {
        if (_byteArray == null) {
            throw new InvalidDataException();
        }
        if (cb > pv.Length) {
            throw new IndexOutOfRangeException();
        }
        if (cb > _byteArray.Length) {
            throw new IndexOutOfRangeException();
        }

        Buffer.BlockCopy(_byteArray, 0, pv, 0, cb);
        Marshal.WriteInt32(pcbRead, cb);
    }

    public void Revert()
    {
        throw new NotImplementedException();
    }

    public void Seek(long dlibMove, int dwOrigin, nint plibNewPosition)
    {
        throw new NotImplementedException();
    }

    public void SetSize(long libNewSize)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Returns the STATSTG built in the constructor, whatever grfStatFlag asks for.
    /// </summary>
    public void Stat(out STATSTG pstatstg, int grfStatFlag)
    {
        pstatstg = _statStG;
    }

    public void UnlockRegion(long libOffset, long cb, int dwLockType)
    {
        throw new NotImplementedException();
    }

    public void Write(byte[] pv, int cb, nint pcbWritten)
    {
        throw new NotImplementedException();
    }
}
