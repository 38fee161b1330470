/*
 * Wraps a data reader together with the command that produced it, so both are released together.
 * Every read and metadata call is forwarded unchanged to the inner reader. Disposing the wrapper
 * releases the reader first and then the command.
 */
using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.DataSources;

public class MySqlDataReader : IDataReader, IDisposable, IDataRecord
{
    /// <summary>
    /// Kept only so that Dispose can release it, since no other member uses it.
    /// </summary>
    readonly IDbCommand command;

    readonly IDataReader reader;

    public int Depth => reader.Depth;

    public int FieldCount => reader.FieldCount;

    public bool IsClosed => reader.IsClosed;

    public int RecordsAffected => reader.RecordsAffected;

    /// <summary>
    /// Both arguments are required, and a null either one throws ArgumentNullException naming that
    /// parameter.
    /// </summary>
    public MySqlDataReader(IDbCommand command, IDataReader reader)
    {
        if (command == null)
        {
            throw new ArgumentNullException("command");
        }

        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        this.command = command;
        this.reader = reader;
    }

    public object this[int i] => reader[i];

    public object this[string name] => reader[name];

    /// <summary>
    /// Closes only the inner reader, and the command stays alive until Dispose.
    /// </summary>
    public void Close()
    {
        reader.Close();
    }

    /// <summary>
    /// The reader is released before the command that created it, so the command is not disposed
    /// while its reader is still open.
    /// </summary>
    public void Dispose()
    {
        reader.Dispose();
        command.Dispose();
    }


    public bool GetBoolean(int i)
    {
        return reader.GetBoolean(i);
    }

    public byte GetByte(int i)
    {
        return reader.GetByte(i);
    }

    /// <summary>
    /// Forwards the chunked read as is, so offsets, buffer bounds and the returned count follow the
    /// inner reader's rules.
    /// </summary>
    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
    {
        return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
    }

    public char GetChar(int i)
    {
        return reader.GetChar(i);
    }

    public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
    {
        return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
    }

    public IDataReader GetData(int i)
    {
        return reader.GetData(i);
    }

    public string GetDataTypeName(int i)
    {
        return reader.GetDataTypeName(i);
    }

    public DateTime GetDateTime(int i)
    {
        return reader.GetDateTime(i);
    }

    public decimal GetDecimal(int i)
    {
        return reader.GetDecimal(i);
    }

    public double GetDouble(int i)
    {
        return reader.GetDouble(i);
    }

    public Type GetFieldType(int i)
    {
        return reader.GetFieldType(i);
    }

    public float GetFloat(int i)
    {
        return reader.GetFloat(i);
    }

    public Guid GetGuid(int i)
    {
        return reader.GetGuid(i);
    }

    public short GetInt16(int i)
    {
        return reader.GetInt16(i);
    }

    public int GetInt32(int i)
    {
        return reader.GetInt32(i);
    }

    public long GetInt64(int i)
    {
        return reader.GetInt64(i);
    }

    public string GetName(int i)
    {
        return reader.GetName(i);
    }

    public int GetOrdinal(string name)
    {
        return reader.GetOrdinal(name);
    }

    public DataTable GetSchemaTable()
    {
        return reader.GetSchemaTable();
    }

    public string GetString(int i)
    {
        return reader.GetString(i);
    }

    public object GetValue(int i)
    {
        return reader.GetValue(i);
    }

    /// <summary>
    /// Fills the caller's array through the inner reader and returns how many values it copied.
    /// </summary>
    public int GetValues(object[] values)
    {
        return reader.GetValues(values);
    }

    public bool IsDBNull(int i)
    {
        return reader.IsDBNull(i);
    }

    /// <summary>
    /// Advances the inner reader to its next result set, if any.
    /// </summary>
    public bool NextResult()
    {
        return reader.NextResult();
    }

    /// <summary>
    /// Moves the inner reader to its next row and returns false once no rows are left.
    /// </summary>
    public bool Read()
    {
        return reader.Read();
    }
}
