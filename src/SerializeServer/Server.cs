/*
 * Runs a TCP server for exam terminals on a background thread. Each connection carries one
 * binary-serialized DataTransport request, and the same object, or an error object, is written
 * back as the reply. Customer lookups and result writes go through the protocol form's current
 * DataSet, or through the XML protocol file that the terminal names, under a shared lock. Task
 * records come from an OLE DB task database. The port, address and flags are read once in the
 * constructor, while the listener is only created inside the worker thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Configuration;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Linq;

using ProtocolServer.Code;
using WpfControlLibrary;
/*
 * Сервер автомобильных тестов. 
 */
namespace SerializeServer
{
	public class Server : IDisposable
	{
		/// <summary>
		/// Source of the flags, port and address read once in the constructor; timeoutEscFlag and
		/// timeoutEsc are read again on every GetCustomer call.
		/// </summary>
		private ProtocolServer.Properties.Settings settings = new ProtocolServer.Properties.Settings();
		
		/// <summary>
		/// These defaults stay when settings parsing fails; the port is parsed first, so a bad
		/// address keeps the new port but the default address.
		/// </summary>
		private int port = 12000;
		private IPAddress address = IPAddress.Parse("127.0.0.1");
		private bool soundFlag ;                     // значение из настроек о звуковом оповещении
		/// <summary>
		/// Sent to terminals in every GetCustomer reply together with the sound and exam-mode
		/// flags.
		/// </summary>
		private bool currentCheckErrorFlag = true;
		private bool radioExamMSKFlag = true;        // значение из настроек о способе рассылки экзамена " каждая школа своему эк-не"
		// true - снять экзамен всем школам одновременно с одного экзаменатора, false - к каждой школе свой экзаменатор.
		private string connStrTaskDB = ConfigurationManager.ConnectionStrings["TaskDB"].ConnectionString;       // Строка подключения к базе данных с заданиями
		private string connStrCustomer = ConfigurationManager.ConnectionStrings["ProtocolDB"].ConnectionString; // Строка подключения к базе данных выбранную в настройках
		
		private TcpListener server;
		private Thread thread;
		/// <summary>
		/// Both hold the stream of the client currently being served, so only one connection is
		/// handled at a time.
		/// </summary>
		private NetworkStream readerStream,
							  writerStream;
		
		private ProtocolServer.Form1 protocolForm;
		/// <summary>
		/// The flags are copied first, then the endpoint is parsed; a parse error is only shown in
		/// a message box and construction goes on with the defaults.
		/// </summary>
		public Server(ProtocolServer.Form1 protocolForm)
		{
			this.soundFlag = settings.soundFlag;
			this.currentCheckErrorFlag = settings.currentCheckErrorFlag;
			this.radioExamMSKFlag = settings.radioExamMSKFlag;
			
			this.protocolForm = protocolForm;
			try
			{
				port = int.Parse(settings.currentPort);
				address = IPAddress.Parse(settings.currentAddress);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Ошибка программы " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				// The listener is created later by ExecuteLoop on the worker thread, so it stays
				// null until that thread runs.
				server = null;
			}
			
			thread = new Thread(new ThreadStart(ExecuteLoop));
			// A background thread does not keep the process alive, so closing the form ends the
			// server loop.
			thread.IsBackground = true;
			thread.Start();
		}
		
		/// <summary>
		/// Resolves the host name and prints its addresses to the console; every exception is
		/// caught and printed, and nothing is returned.
		/// </summary>
		public void GetIpAddressList(string hostString) {
			// This method takes a string as input and displays the
			// IP Address.
			
			try{
				IPHostEntry myHostEntry = Dns.GetHostByName(hostString);
				Console.WriteLine("Host name : " + myHostEntry.HostName);
				Console.WriteLine("IP address List : ");
				for (int i=0;i<myHostEntry.AddressList.Length;i++) {
					Console.WriteLine(myHostEntry.AddressList[i]);
				}
				
			}catch (SocketException e){
				Console.WriteLine("SocketException caught!!!");
				Console.WriteLine("Source : " + e.Source);
				Console.WriteLine("Message : " + e.Message);
			}catch (ArgumentNullException e){
				Console.WriteLine("ArgumentNullException caught!!!");
				Console.WriteLine("Source : " + e.Source);
				Console.WriteLine("Message : " + e.Message);
			}catch (Exception e){
				Console.WriteLine("Exception caught!!!"); 
				Console.WriteLine("Source : " + e.Source); 
				Console.WriteLine("Message : " + e.Message); 
			}
		}
		
		/// <summary>
		/// Aborts the worker loop first, then stops the listener that the worker created.
		/// </summary>
		public void Dispose()
		{
			try
			{
				thread.Abort();
			}
			catch (ThreadAbortException)
			{
				Thread.ResetAbort();
			}
			server.Stop();
			
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Polls for waiting connections and serves them one after another: read one request,
		/// dispatch on Command, write one reply, close.
		/// </summary>
		private void ExecuteLoop()                                    // Цикл приёма/передачи данных
		{
			try
			{
				server = new TcpListener(address, port);
				server.Start();
				
				while (true)
				{
					if (server.Pending())
					{
						// Создаём Объекты
						TcpClient myClient = server.AcceptTcpClient();
						readerStream = myClient.GetStream();
						readerStream.Flush();
						
						BinaryFormatter myBinaryFormatter = new BinaryFormatter();
						// Deserialization is restricted to the types listed in TransportBinder;
						// any other type makes Deserialize throw.
						myBinaryFormatter.Binder = new TransportBinder();    // только типы сообщений терминала
						
						// Десериализуем данные
						DataTransport data;
						try
						{
							data = (DataTransport)myBinaryFormatter.Deserialize(readerStream);
						}
						catch
						{
							// A request that cannot be read is dropped without any reply.
							readerStream.Close();
							myClient.Close();
							
							continue;
						}
						try
						{
							Hashtable ht;
							bool isSetResult;
							// Each case stores its answer in the request object itself, so the
							// reply also carries all the request's fields back.
							switch (data.Command)
							{
								case Command.GetExamInfo:    // Получить глобальные настройки о способе снятия экзамена
									ht = new Hashtable();
									ht.Add("RADIOEXAMMSKFLAG", radioExamMSKFlag);
									data.HashTable = ht;
									break;
								case Command.GetRowCustomer: // Получить отметки для указанного ID в качестве хэш-таблицы
									// The shared locker serializes access to the protocol DataSet
									// and files with any other code that takes the same lock.
									lock (LockCriticalSection.Locker){
										data.HashTable = GetCustomer(data.IdCustomer);
									}
									
									break;
								case Command.SetResult:      // Записать ответы выбранного экзамена и отметки в файл цен.групы
									lock (LockCriticalSection.Locker){
										SetResult(data);
										// The write and its check happen inside one lock, so no
										// other writer can change the record between them.
										isSetResult = IsSetResult(data);
									}
									
									ht = new Hashtable();
									ht.Add("ISSETRESULT", isSetResult);
									data.HashTable = ht;
									break;
								case Command.GetTask :       // Получить запись из таблицы задания в DataRow
									data.Record = GetRecordTask(data.Id_task);
									break;
								case Command.GetSchema:      // Получить структуру таблицы ответов экзамена
									data.Table = GetSchemaDetails();
									break;
								case Command.FillTasks :     // Заполнить и получить список записей заданий (ответов) 
									data.FillTasks = FillTasks(data.Categor);
									break;
								// An unknown command lands in the catch below and gets an Error
								// reply.
								default: throw new Exception();
							}
						}
						catch
						{
							// Any exception from a handler discards the request data and replies
							// with a new object whose Command is Error.
							data = new DataTransport();
							data.Command = Command.Error;
						}
						
						// Сериализуем данные
						try
						{
							writerStream = myClient.GetStream();
							writerStream.Flush();
							myBinaryFormatter = new BinaryFormatter();
							myBinaryFormatter.Serialize(writerStream, data);
						}
						catch
						{
							// Ответ не дошёл (терминал отключился): сервер обслуживает следующих
						}
						finally
						{
							// The streams and the client are closed whether or not the reply was
							// written.
							readerStream.Close();
							writerStream.Close();
							myClient.Close();
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Reached only when the loop fails, for example on a listener bind error or a
				// thread abort.
				server.Stop();
			}
		}
		
		/// <summary>
		/// Запись результатов экзамена
		/// </summary>
		/// <param name="data">Объект с передаваемыми данными</param>
		private void SetResult(DataTransport data)
		{
			// Counts answers whose ANSWER text differs from CORRECT; for example, 20 rows with 2
			// mismatches give 2, later written as "С2" or "П2".
			int exceptionCount = 0;
			
			DataTable dataTable = data.Table.Copy();      // Копируем ответы экзамена из data.Table
			for (int k = 0; k < dataTable.Rows.Count;k++ )
			{
				if (dataTable.Rows[k]["ANSWER"].ToString() != dataTable.Rows[k]["CORRECT"].ToString())
				{
					exceptionCount++;
				}
			}
			
			string currentFile = this.protocolForm.CurrentFile;
			string remoteFile = data.HashTable["FILENAME"].ToString();
			DataSet currentDS = this.protocolForm.CurrentDS;
			DataSet resultDS = currentDS;
			// If the terminal's file name differs from the form's current file, that file is
			// loaded from disk; otherwise the form's in-memory DataSet is edited directly. The
			// comparison is case-sensitive.
			if (String.Compare(currentFile, remoteFile) != 0)      /* Сравнить имена файлов для обновления 
			                                                        1 случай: - Тот же файл - Сменить экзменатора, файл не сменился
			                                                        2 случай: - Сменился - одновременный приём.
			                                                        */
			{
				resultDS = new DataSet();
				resultDS.ReadXml(remoteFile);
			}
			// The customer ID comes from the first answer row, so an empty answer table throws
			// here and the caller replies with Error.
			int keyID = (int)dataTable.Rows[0]["ID"];             // Выбираем ID текущего курсанта по первому эл-ту
			// Rows.Contains needs a primary key on Customers; an ID not in the file aborts the
			// write before anything changes.
			bool flag = resultDS.Tables["Customers"].Rows.Contains(keyID);
			if(!flag)
			{
				throw new Exception();
			}
			
			DataView dv = new DataView(resultDS.Tables["Customers"]);
			dv.Sort = "ID ASC";
			int index = dv.Find(keyID);
			DataTable customers = resultDS.Tables["Customers"];
			DataRow customersRow = dv[index].Row;
			
			// The elapsed values must arrive as boxed ints, otherwise the cast throws before any
			// answer is written.
			customersRow["ELAPSED1"] = (int)data.HashTable["ELAPSED1"];
			customersRow["ELAPSED2"] = (int)data.HashTable["ELAPSED2"];
			
			DataTable details = resultDS.Tables["Details"];				// Записать результаты экзамена
			// Earlier answers for this customer are deleted and accepted, so a repeated submission
			// replaces them instead of adding a second set.
			DataRow[] rows1 = details.Select(String.Format("ID = {0}",keyID));
			if (rows1.Length > 0)
			{
				foreach(DataRow row in rows1){
					row.Delete();
				}
				details.AcceptChanges();
			}
			// Only ExamResult.Fail counts as failure; every other value is treated as success.
			bool successCategory = ! (data.Result == ExamResult.Fail);    // Результат успешно / не успешно
			
			customersRow["RESULT_PDD"] = string.Format("{0}{1}", successCategory ? "С" : "П" , exceptionCount);
			{
				int max;
				string category;
				if(successCategory){
					// On success DECISION gets the CATEGOR text cut to the DECISION column's
					// MaxLength, then its first space-separated word; for example, "B C" with
					// MaxLength 10 gives "B".
					max = customers.Columns["DECISION"].MaxLength;
					category = customersRow["CATEGOR"].ToString();
					max = Math.Min(category.Length, max);
					category = category.Substring(0, max );
					customersRow["DECISION"] = category.Split(' ')[0];
				}
				else{
					customersRow["DECISION"] = "ПОДГ.";
				}
				
				foreach(DataRow row in dataTable.Rows){             // Записать ответы на экзамен в DataSet
					// ImportRow copies each answer row with its values into Details, so the copied
					// table is not tied to the saved DataSet.
					details.ImportRow(row);
				}
				// The whole DataSet is rewritten with its schema to the terminal's file name,
				// which for the current file is also the form's file.
				resultDS.WriteXml(remoteFile, XmlWriteMode.WriteSchema);
			}
		}
		
		/// <summary>
		/// Returns true when the customer already has RESULT_PDD, has DECISION "ОТКАЗ" (ignoring
		/// case and spaces), or has any Details rows. GetCustomer then withholds the customer's
		/// data. The first matching row is used, and GetCustomer checks that it exists beforehand.
		/// </summary>
		private bool RepeatCheck(int id)                         // Метод проверки уже перед выдачей курсанту, закончил ли он испытания и была ли обработана ошибка
		{
			DataSet ds = this.protocolForm.CurrentDS;
			DataRow[] rows1 = ds.Tables["Customers"].Select(String.Format("ID = {0}",id));
			DataRow customerRow = rows1[0];
			
			if (!string.IsNullOrEmpty(customerRow["RESULT_PDD"].ToString().Trim())
			    || string.Equals(customerRow["DECISION"].ToString().Trim().ToUpper(), "ОТКАЗ"))
			{
				return true;
			}
			
			DataTable details = ds.Tables["Details"];			// Проверить записи ответов экзамена.Записи уже внесены?
			rows1 = details.Select(String.Format("ID = {0}",id));
			if (rows1.Length > 0)
			{
				// Такая запись есть
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Unlike SetResult, this trims both file names and looks the customer up by
		/// data.IdCustomer. It returns true only if RESULT_PDD is now non-empty. A missing customer
		/// makes list[0] throw, which the caller turns into Error.
		/// </summary>
		private bool IsSetResult(DataTransport data)				// проверка записи результата
		{
			string currentFile = this.protocolForm.CurrentFile.Trim();
			string remoteFile = data.HashTable["FILENAME"].ToString().Trim();
			DataSet currentDS = this.protocolForm.CurrentDS;
			int keyID = data.IdCustomer;
			
			if (String.Compare(currentFile, remoteFile) != 0)  	// Сравнить имена файлов для обновления
			{
				currentDS = new DataSet();
				currentDS.ReadXml(remoteFile);
			}
			
			DataTable customers = currentDS.Tables["Customers"];
			
			IEnumerable<DataRow> empl = from row in customers.AsEnumerable()
				
				where row.Field<int>("ID") == keyID
				
				select row;
			List<DataRow> list = empl.ToList();
			
			bool result = false;
			// "Result_Pdd" still finds the RESULT_PDD column because DataTable column lookup falls
			// back to a case-insensitive match.
			if (list[0]["Result_Pdd"].ToString().Trim().Length > 0)
			{
				result = true;
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns an empty table with the same column names and types as Details, taken from the
		/// current DataSet or from the schema the form loads. Keys and constraints are not carried
		/// over. The terminal fills it and sends it back with SetResult.
		/// </summary>
		private DataTable GetSchemaDetails()                         // По файлу с результатами (c порядком) создать структуру ответов экзамена
		{
			DataSet ds = null;
			if (protocolForm.CurrentDS != null){
				ds = this.protocolForm.CurrentDS;
			}
			else{
				ds = this.protocolForm.LoadSchemaCustomers();
			}
			
			DataTable details = new DataTable("Details");
			foreach(DataColumn column in ds.Tables["Details"].Columns){
				DataColumn c = new DataColumn(column.ColumnName, column.DataType);
				details.Columns.Add(c);
			}
			
			return details;
		}
		
		private List<Hashtable> FillTasks(Categor categor, DateTime date = new DateTime())     // Заполнить таблицу ответов задания: вернуть список записей
		{
			List<string> tempList = null;
			tempList = NumericGenCrypto(((ProtocolServer.DataTag)this.protocolForm.Tag).NewOrder);
			// Maps every card number onto 1 to 3 while keeping the question number; for example,
			// "17_4" becomes 17 % 3 + 1 = 3, giving "3_4".
			IEnumerable<string> template = tempList.Select(n=>(int.Parse(n.Split('_')[0])%3 +1).ToString() + '_' + n.Split('_')[1]);
			
			CryptoProtect cp = new CryptoProtect();
			ProtocolServer.Greca greca = new ProtocolServer.Greca( (new ProtocolServer.UserSettings()).IdAnchor);
			// When all three checks fail, the generated keys are replaced by the mapped template
			// above.
			if (!cp.VerifyResult("62A88E4C042F831D4C01") && !greca.CheckKeyFile() && !(ProtocolServer.Greca.LoadRegedit()["Greca"].Trim() == ProtocolServer.Greca.KeyRegedit().Trim()))
			{
				tempList = template.ToList<string>();
			}
			
			OleDbConnection connection = new OleDbConnection(connStrTaskDB);
			OleDbCommand    command = new OleDbCommand();
			
			command.Connection = connection;
			// OLE DB parameters are positional, so the first parameter must be the card and the
			// second the question number.
			command.CommandText = "SELECT * FROM task WHERE card = ? AND numbers_in_card = ?";
			
			command.Parameters.Add(new OleDbParameter());
			command.Parameters.Add(new OleDbParameter());
			
			int i = 0, j=0;
			OleDbDataReader reader;
			List<Hashtable> result = new List<Hashtable>();
			try
			{
				for (int k = 0; k < tempList.Count; k++)
				{
					string[] arr = tempList[k].Split('_');
					i = int.Parse(arr[0]);
					j = int.Parse(arr[1]);
					
					command.Parameters[0].Value = i;
					command.Parameters[1].Value = j;
					
					// The connection is opened again for each key because the reader is created
					// with CloseConnection.
					connection.Open();
					reader = command.ExecuteReader(CommandBehavior.CloseConnection);
					
					List<DbDataRecord> records = new List<DbDataRecord>();
					foreach (DbDataRecord record in reader)
					{
						records.Add(record);
					}
					
					int c = records.Count;
					// Zero matches or more than two make the whole list null, so the terminal gets
					// either a full task set or nothing.
					if (c > 2 || c <= 0)
					{
						result = null;
						break;
					}
					DbDataRecord taskRecord;
					
					if(c == 1)
					{
						taskRecord = records[0];
					}
					else
					{
						
						// With two matches, the row whose task_type equals the category name
						// (ignoring case and spaces) wins. If none matches, Find returns null, the
						// next line throws, and the result becomes null.
						taskRecord = records.Find(delegate(DbDataRecord lst) { return lst["task_type"].ToString().ToUpper().Trim() == Enum.GetName(typeof(Categor),categor).ToUpper().Trim(); });
					}
					c = taskRecord.FieldCount;
					Hashtable ht = new Hashtable();
					for (int q = 0; q < c; q++)
					{
						// Keys are upper-cased column names, so terminals read fields as, for
						// example, "TASK_TYPE".
						ht.Add(taskRecord.GetName(q).ToUpper(), taskRecord.GetValue(q));
					}
					
					result.Add(ht);
				}
			}
			catch(Exception)
			{
				result = null;
			}
			finally
			{
				connection.Close();
			}
			
			return( result );
		}
		
		/// <summary>
		/// Created cryptoRandom numbers: 20 capacity
		/// </summary>
		private List<string> NumericGenCrypto( bool newOrder)             // Генератор случайный уникальных чисел : criptoRandom
		{
			// Builds 20 keys "card_question" for questions 1 to 20. A new card is drawn at i = 0,
			// 5, 10 and 15, so each block of five questions shares one card. The abs of the mod
			// gives 0 to 39, and 0 becomes 40, so cards fall in 1 to upbound. Cards can repeat
			// across blocks.
			int upbound = 40;
			int boud = 20;
			int step = 5;
			
			if (!((ProtocolServer.DataTag)this.protocolForm.Tag).Reg){
				// Without registration only cards 1 to 3 are drawn.
				upbound = 3;
			}
			
			List<string> l = new List<string>(boud);
			List<string> laccomp = new List<string>(boud);
			
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			byte[] data = new byte[4];
			int temp = 0, accompl = 0;
			for (int i = 0; i < boud; i++)
			{
				if (i % step == 0)
				{
					rng.GetBytes(data);
					temp = Math.Abs(BitConverter.ToInt32(data, 0) % upbound);
					temp = (temp == 0 ? upbound : temp);
					// The companion card for the same block is redrawn until it differs from the
					// main card.
					do
					{
						rng.GetBytes(data);
						accompl = Math.Abs(BitConverter.ToInt32(data, 0) % upbound);
						accompl = (accompl == 0 ? upbound : accompl);
					}while(accompl == temp);
				}
				string item = temp.ToString() + '_' + (i + 1).ToString();
				l.Add(item);
				
				item = accompl.ToString() + '_' + (i + 1).ToString();
				laccomp.Add(item);
			}
			
			// With newOrder the result has 40 keys: the 20 main ones followed by the 20 companion
			// ones for the same questions.
			if (newOrder){
				l.AddRange(laccomp);
			}
			
			return( l );
		}
		
		/// <summary>
		/// Always returns the three flags. For a known customer who has not finished, it adds every
		/// column under its upper-cased name plus FILENAME and TIMEOUTESC. Otherwise it adds an
		/// empty NAME as the signal.
		/// </summary>
		private Hashtable GetCustomer(int id)						// Передача полей записи customer в хэш-таблице
		{
			DataSet ds = this.protocolForm.CurrentDS;
			Hashtable result = new Hashtable();
			
			result.Add("SOUND", soundFlag);
			result.Add ("CURRENTCHECKERROR", currentCheckErrorFlag);
			result.Add("RADIOEXAMMSKFLAG", radioExamMSKFlag);
			
			if(ds != null && ds.Tables["Customers"].Rows.Contains(id) && !RepeatCheck(id))
			{
				DataView dv = new DataView(ds.Tables["Customers"]);
				dv.Sort = "ID ASC";
				int index = dv.Find(id);
				
				DataTable customers = ds.Tables["Customers"];
				DataRow row = dv[index].Row;
				for (int i = 0; i < customers.Columns.Count; i++)
				{
					result.Add(customers.Columns[i].ColumnName.ToUpper(), row[i]);
				}
				result.Add("FILENAME", this.protocolForm.CurrentFile );
				
				if (settings.timeoutEscFlag)
				{
					result.Add("TIMEOUTESC", settings.timeoutEsc);
				}
				else
				{
					// A zero timeout is sent when the escape timeout is switched off in the
					// settings.
					result.Add("TIMEOUTESC", 0);
				}
			}
			else
			{
				result.Add("NAME", string.Empty);
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns the last record read for id_task, or null when there is none or the query fails.
		/// </summary>
		private DbDataRecord GetRecordTask(int id_task)
		{
			OleDbConnection connection = new OleDbConnection(connStrTaskDB);
			OleDbCommand    myCommand = new OleDbCommand();
			
			myCommand.Connection = connection;
			myCommand.CommandText = "SELECT * FROM task WHERE id_task = ?";
			
			myCommand.Parameters.Add(new OleDbParameter());
			myCommand.Parameters[0].Value = id_task;
			DbDataRecord record = null;
			try
			{
				connection.Open();
				OleDbDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
				foreach (DbDataRecord rec in reader)
				{
					record = rec;
				}
			}
			catch
			{ // Записи не существует
				record = null;
			}
			finally
			{
				connection.Close();
			}
			
			return( record );
		}
	}
	
	/// <summary>
	/// Допускает при чтении запроса терминала только типы, из которых состоит DataTransport
	/// </summary>
	sealed class TransportBinder : SerializationBinder
	{
		/// <summary>
		/// Hashtable and its comparer interfaces, DataTable with Version, and the DBNull holder are
		/// the extra types that appear when a DataTransport is serialized.
		/// </summary>
		private static readonly Type[] types = {
			typeof(DataTransport), typeof(TaskRecord), typeof(Command), typeof(Categor), typeof(ExamResult),
			typeof(Hashtable), typeof(List<Hashtable>), typeof(IComparer), typeof(IHashCodeProvider),
			typeof(DataTable), typeof(Version),                      // DataTable пишет версию своего формата
			Type.GetType("System.UnitySerializationHolder")          // так сериализуется DBNull в полях кандидата
		};
		
		/// <summary>
		/// Matches on the full type name and the assembly's simple name only, ignoring version,
		/// culture and key. Any other type throws SerializationException, which makes ExecuteLoop
		/// drop the connection without a reply.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			string assembly = new AssemblyName(assemblyName).Name;
			foreach (Type type in types)
			{
				if (type.FullName == typeName && type.Assembly.GetName().Name == assembly)
				{
					return type;
				}
			}
			throw new SerializationException(typeName);
		}
	}
}
