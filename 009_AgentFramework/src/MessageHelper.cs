/*
 * Builds placeholder and exception messages and converts HttpComm.Message to and from protobuf
 * bytes. Incoming data marked as archived is GZip-decompressed before it is decoded.
 */
using System;
using System.IO;
using System.Text;

namespace AgentFramework
{
    public class MessageHelper
    {
        /// <summary>
        /// Id 0 makes this message count as invalid under IsInvalidMessage.
        /// </summary>
        public static HttpComm.Message CreateEmptyMessage()
        {
            return new HttpComm.Message() 
            { 
                id = 0,
                type = (int)ServiceInstanceType.Singleton,
                dataLength = 0
            };
        }

        /// <summary>
        /// Id 0 is the invalid marker. ServiceRequest ids start at 1 and are not zero unless the
        /// counter wraps around.
        /// </summary>
        public static bool IsInvalidMessage(HttpComm.Message message)
        {
            return (message.id == 0);
        }

        /// <summary>
        /// The payload is a protobuf ErrorInformation; DuplexHttpService.SendRequestAsync turns it
        /// into an AgentException when flags equals the exception flag exactly.
        /// </summary>
        public static HttpComm.Message CreateExceptionMessage(int messageId, int errorCode, int systemErrorCode)
        {
            HttpComm.ErrorInformation exceptionInfo = new HttpComm.ErrorInformation()
                                                                    {
                                                                        errorCode = errorCode, 
                                                                        systemErrorCode = systemErrorCode
                                                                    };
            byte[] exceptionAsData = ProtoBufDataSerializer.Serialize<HttpComm.ErrorInformation>(exceptionInfo);
            return new HttpComm.Message() 
            { 
                id = messageId, 
                flags = (int)MessageFlags.ExceptionMessageFlag,
                dataLength = (uint)exceptionAsData.Length, 
                data = exceptionAsData
            };
        }

        #region Binary conversions methods

        /// <summary>
        /// Decoding starts at the stream's current position. In the archived branch the whole
        /// stream is decompressed into a new stream, which is disposed after decoding.
        /// </summary>
        public static HttpComm.Message MessageFromRequestData(MemoryStream data, bool isArchived)
        {          
            HttpComm.Message message;

            if (isArchived)
            {
                using (MemoryStream uncompressedData = GZip.Decompress(data))
                {
                    message = ProtoBuf.Serializer.Deserialize<HttpComm.Message>(uncompressedData);
                }
            }
            else
            {
                message = ProtoBuf.Serializer.Deserialize<HttpComm.Message>(data);
            }

            return message;
        }

        /// <summary>
        /// Returns the full protobuf encoding of the message; dataLength is neither checked nor set
        /// here.
        /// </summary>
        public static byte[] RequestDataFromMessage(HttpComm.Message message)
        {
            byte[] messageData = null;            
            using (MemoryStream data = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize<HttpComm.Message>(data, message);
                // Serialization leaves the position at the end, so the stream is rewound before it
                // is copied out.
                data.Position = 0;

                // leaveOpen is true, so the outer using disposes the stream. The encoding does not
                // affect raw byte reads.
                using (BinaryReader reader = new BinaryReader(data, new UTF8Encoding(), true))
                {
                    messageData = new Byte[data.Length];
                    reader.Read(messageData, 0, (int)data.Length);                    
                }
            }

            return messageData;
        }

        #endregion
    }
}
