/*
 * Carries an integer error code and its message through the exception chain. The two-argument
 * constructor passes logging on to the three-argument one, which stores both values and, if asked,
 * writes them to Trace. GetObjectData and the serialization constructor write and read the pair
 * under the same two keys, so a serialized copy keeps code and message; renaming one key alone
 * breaks deserialization.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Microsoft.ZJVNET.CommonFunction.ErrorHandling
{
	/// <summary>
	/// 统一认证平台的业务异常：带错误编号和错误描述。
	/// 可序列化，经由 Remoting 传回调用方时保留编号和描述。
	/// </summary>
	[Serializable]
	public class DVAPException : Exception
	{
		private int exceptionID;
		private string exceptionMessage;

		/// <summary>
		/// 创建异常并写入跟踪日志
		/// </summary>
		public DVAPException(int ExceptionID, string ExceptionMessage) : this(ExceptionID, ExceptionMessage, true)
		{
		}

		/// <summary>
		/// 创建异常；WriteLog为false时不写跟踪日志（由外层包装后再记录）
		/// </summary>
		public DVAPException(int ExceptionID, string ExceptionMessage, bool WriteLog) : base(ExceptionMessage)
		{
			exceptionID = ExceptionID;
			exceptionMessage = ExceptionMessage;
			if (WriteLog)
				Trace.WriteLine("DVAPException(" + ExceptionID + "): " + ExceptionMessage);
		}

		protected DVAPException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			exceptionID = info.GetInt32("ExceptionID");
			exceptionMessage = info.GetString("ExceptionMessage");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ExceptionID", exceptionID);
			info.AddValue("ExceptionMessage", exceptionMessage);
		}

		/// <summary>
		/// 错误编号
		/// </summary>
		public int ExceptionID
		{
			get { return exceptionID; }
		}

		/// <summary>
		/// 错误描述
		/// </summary>
		public string ExceptionMessage
		{
			get { return exceptionMessage; }
		}
	}
}
