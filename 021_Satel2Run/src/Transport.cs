/*
 * Base for panel transports: DoCommandSync runs a command through the subclass's tryDoCommand only
 * when connected and disconnects after any failure. decryptFrame decrypts a received buffer in
 * place and checks its two panel ids, learning one from the first reply.
 */
namespace Satel2Run
{
    using System.Collections.Generic;
    using System.Linq;

    internal abstract class Transport
    {
        /// <summary>
        /// Always replaced by the constructor argument.
        /// </summary>
        internal int _MaxRepetition = 3; 
        
        protected Transport(int maxRepetition)
        {
            _MaxRepetition = maxRepetition;
        }

        internal abstract bool Connected { get; }

        internal SatelPacket DoCommandSync(Satel satel, SatelPacket packet)
        {
            if (Connected)
            {
                SatelPacket answer;
                if (tryDoCommand(satel, packet, out answer))
                {
                    return answer;
                }
            }
            else
            {
                Program.Log.Fatal("DoCommandSync: Transport must be connected");
            }

            // Any failure, including not being connected, ends with Disconnect and a null answer,
            // so Connect must be called again before the next command.
            Disconnect();

            return null;
        }

        internal abstract void Connect();

        internal abstract void Disconnect();

        protected abstract bool tryDoCommand(Satel satel, SatelPacket packet, out SatelPacket answer);

        protected bool decryptFrame(Satel satel, ref List<byte> fullData)
        {
            byte id_s;
            byte id_r;
            var data = SatelEncryption.Decrypt(fullData.ToArray(), satel.EncryptionKey, out id_s, out id_r);
            fullData = data.ToList();

            // The first reply fixes Id_r when it is still 0; later replies must carry the same id.
            if (satel.Id_r == 0)
            {
                satel.Id_r = id_s;
            }
            else
            {
                if (satel.Id_r != id_s)
                {
                    Program.Log.InfoFormat(
                        "Encryption: Wrong id_s_s. Expected: {0} Received: {1}", satel.Id_r, id_s);
                    return false;
                }
            }

            // The reply must also name this side's Id_s, or the frame is rejected.
            if (satel.Id_s != id_r)
            {
                Program.Log.InfoFormat(
                    "Encryption: Wrong id_r_s. Expected: {0} Received: {1}", satel.Id_s, id_r);
                return false;
            }

            return true;
        }
    }
}
