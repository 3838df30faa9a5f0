// Stand-in for SQL Server: a plain TDS listener on 127.0.0.1:<port>. It accepts PRELOGIN (no
// encryption) and LOGIN7, and answers every SQL batch, RPC and transaction request with an empty
// successful DONE, so the program's own data code runs. It holds no data. Usage: mono SqlServer.exe <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("TDS stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers each.</summary>
    public class Session
    {
        const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E, TabularResult = 0x04;
        const ushort DoneFinal = 0x00, DoneAttention = 0x20;

        readonly TcpClient client;
        readonly Stream stream;
        int packetSize = 4096;
        uint tdsVersion = 0x74000004;
        long transaction;

        public Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    var message = ReadMessage(out type, out status);
                    if (message == null) break;
                    var reply = new MemoryStream();
                    // A pooled connection asks for a reset on its first request: acknowledge it.
                    if ((status & 0x18) != 0 && type != PreLogin && type != Login7) EnvChange(reply, 18, new byte[] { 0 }, new byte[] { 0 });
                    switch (type)
                    {
                        case PreLogin: Send(PreLoginResponse()); continue;
                        case Login7: Login(message, reply); break;
                        case TransactionManager: Transaction(message, reply); break;
                        case Attention: Done(reply, 0xFD, DoneAttention); break;
                        // Each RPC gets only return status 0 and a DONEPROC, and no procedure
                        // runs, so no rows or output parameter values come back; SQL Server would
                        // run the procedure and send its results and its own return status.
                        case Rpc: ReturnStatus(reply); Done(reply, 0xFE, DoneFinal); break;
                        // Every other request, batches included, gets a DONE without the count
                        // flag, so an ADO.NET client reads -1 from ExecuteNonQuery and null from
                        // ExecuteScalar; SQL Server would run the batch and report the rows it
                        // touched.
                        default: Done(reply, 0xFD, DoneFinal); break;
                    }
                    Send(reply.ToArray());
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            finally { client.Close(); }
        }

        /// <summary>Reads packets up to the one marked end-of-message; null when the client has gone.</summary>
        byte[] ReadMessage(out byte type, out byte status)
        {
            var message = new MemoryStream();
            type = status = 0;
            while (true)
            {
                var header = ReadExactly(8);
                if (header == null) return null;
                if (message.Length == 0) { type = header[0]; status = header[1]; }
                var length = (header[2] << 8) | header[3];
                var body = ReadExactly(length - 8);
                if (body == null) return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }

        /// <summary>Sends a tabular result, split into packets of the negotiated size.</summary>
        void Send(byte[] data)
        {
            var chunk = packetSize - 8;
            byte id = 1;
            for (var offset = 0; offset < data.Length || offset == 0; offset += chunk)
            {
                var length = Math.Min(chunk, data.Length - offset);
                var last = offset + length >= data.Length;
                var packet = new byte[8 + length];
                packet[0] = TabularResult;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((8 + length) >> 8);
                packet[3] = (byte)(8 + length);
                // The SPID in header bytes 4 and 5 and the window in byte 7 stay zero here, while
                // SQL Server fills the SPID with the session's process id.
                packet[6] = id++;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last) break;
            }
            stream.Flush();
        }

        /// <summary>PRELOGIN answer: server version, encryption not supported, no instance, no MARS.</summary>
        static byte[] PreLoginResponse()
        {
            var options = new List<KeyValuePair<byte, byte[]>>
            {
                new KeyValuePair<byte, byte[]>(0x00, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), // VERSION 15.0.2000
                new KeyValuePair<byte, byte[]>(0x01, new byte[] { 0x02 }),                      // ENCRYPTION: ENCRYPT_NOT_SUP
                new KeyValuePair<byte, byte[]>(0x02, new byte[] { 0x00 }),                      // INSTOPT
                new KeyValuePair<byte, byte[]>(0x03, new byte[4]),                              // THREADID
                new KeyValuePair<byte, byte[]>(0x04, new byte[] { 0x00 }),                      // MARS off
            };
            var table = new MemoryStream();
            var data = new MemoryStream();
            var dataStart = options.Count * 5 + 1;
            foreach (var option in options)
            {
                var offset = dataStart + (int)data.Length;
                table.Write(new[] { option.Key, (byte)(offset >> 8), (byte)offset, (byte)(option.Value.Length >> 8), (byte)option.Value.Length }, 0, 5);
                data.Write(option.Value, 0, option.Value.Length);
            }
            table.WriteByte(0xFF);
            data.WriteTo(table);
            return table.ToArray();
        }

        /// <summary>LOGIN7: any user and password are taken. Answers with the database, collation,
        /// packet size, LOGINACK at the client's TDS version, and DONE.</summary>
        void Login(byte[] login, MemoryStream reply)
        {
            tdsVersion = (uint)(login[7] << 24 | login[6] << 16 | login[5] << 8 | login[4]);
            var requestedSize = BitConverter.ToInt32(login, 8);
            var database = LoginString(login, 68);
            if (string.IsNullOrEmpty(database)) database = "master";

            EnvChange(reply, 1, BVarChar(database), BVarChar("master"));
            EnvChange(reply, 7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 }); // SQL_Latin1_General_CP1_CI_AS
            EnvChange(reply, 2, BVarChar("us_english"), BVarChar(""));
            if (requestedSize >= 512 && requestedSize <= 32767)
            {
                EnvChange(reply, 4, BVarChar(requestedSize.ToString()), BVarChar(packetSize.ToString()));
            }

            var ack = new MemoryStream();
            ack.WriteByte(1); // SQL_TSQL
            ack.Write(new[] { (byte)(tdsVersion >> 24), (byte)(tdsVersion >> 16), (byte)(tdsVersion >> 8), (byte)tdsVersion }, 0, 4);
            var name = BVarChar("Microsoft SQL Server");
            ack.Write(name, 0, name.Length);
            ack.Write(new byte[] { 15, 0, 0x07, 0xD0 }, 0, 4);
            reply.WriteByte(0xAD);
            WriteUShort(reply, (int)ack.Length);
            ack.WriteTo(reply);
            Done(reply, 0xFD, DoneFinal);
            if (requestedSize >= 512 && requestedSize <= 32767) packetSize = requestedSize;
        }

        /// <summary>Transaction manager requests: begin gives a new descriptor, commit and rollback end it.</summary>
        void Transaction(byte[] request, MemoryStream reply)
        {
            var headersLength = BitConverter.ToInt32(request, 0);
            var requestType = BitConverter.ToUInt16(request, headersLength);
            switch (requestType)
            {
                case 5: // TM_BEGIN_XACT
                    transaction++;
                    EnvChange(reply, 8, Descriptor(transaction), new byte[] { 0 });
                    break;
                case 7: // TM_COMMIT_XACT
                    EnvChange(reply, 9, new byte[] { 0 }, Descriptor(transaction));
                    break;
                case 8: // TM_ROLLBACK_XACT
                    EnvChange(reply, 10, new byte[] { 0 }, Descriptor(transaction));
                    break;
            }
            Done(reply, 0xFD, DoneFinal);
        }

        static byte[] Descriptor(long value)
        {
            var bytes = new byte[9];
            bytes[0] = 8;
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, bytes, 1, 8);
            return bytes;
        }

        static string LoginString(byte[] login, int position)
        {
            int offset = BitConverter.ToUInt16(login, position), length = BitConverter.ToUInt16(login, position + 2);
            return Encoding.Unicode.GetString(login, offset, length * 2);
        }

        static byte[] BVarChar(string value)
        {
            var text = Encoding.Unicode.GetBytes(value);
            var bytes = new byte[text.Length + 1];
            bytes[0] = (byte)value.Length;
            Buffer.BlockCopy(text, 0, bytes, 1, text.Length);
            return bytes;
        }

        static void EnvChange(MemoryStream reply, byte type, byte[] newValue, byte[] oldValue)
        {
            reply.WriteByte(0xE3);
            WriteUShort(reply, 1 + newValue.Length + oldValue.Length);
            reply.WriteByte(type);
            reply.Write(newValue, 0, newValue.Length);
            reply.Write(oldValue, 0, oldValue.Length);
        }

        /// <summary>RETURNSTATUS (0x79) 0: the procedure ended successfully.</summary>
        static void ReturnStatus(MemoryStream reply)
        {
            reply.WriteByte(0x79);
            reply.Write(new byte[4], 0, 4);
        }

        /// <summary>DONE (0xFD) or DONEPROC (0xFE) with no row count.</summary>
        void Done(MemoryStream reply, byte token, ushort status)
        {
            reply.WriteByte(token);
            reply.Write(BitConverter.GetBytes(status), 0, 2);
            reply.Write(new byte[2], 0, 2);
            reply.Write(new byte[tdsVersion >= 0x72000000 ? 8 : 4], 0, tdsVersion >= 0x72000000 ? 8 : 4);
        }

        static void WriteUShort(Stream stream, int value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
        }
    }
}
