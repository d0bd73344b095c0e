using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;

namespace WpfControlLibrary
{
    /// <summary>
    /// Этапы экрана экзамена
    /// </summary>
    public enum StateScreen
    {
        ProofArithmetic,
        ProofOfDocuments,
        Pass,
        Finish
    }

    /// <summary>
    /// Категории заданий (имена сравниваются с task_type)
    /// </summary>
    public enum Categor
    {
        AB,
        CD
    }

    /// <summary>
    /// Команды терминала серверу
    /// </summary>
    public enum Command
    {
        GetExamInfo,
        GetRowCustomer,
        SetResult,
        GetTask,
        GetSchema,
        FillTasks,
        Error
    }

    /// <summary>
    /// Результат экзамена: 0 - не сдал
    /// </summary>
    public enum ExamResult
    {
        Fail,
        Pass
    }

    /// <summary>
    /// Общий замок для данных протокола
    /// </summary>
    public static class LockCriticalSection
    {
        public static readonly object Locker = new object();
    }

    /// <summary>
    /// Поля записи задания по имени поля в верхнем регистре (DbDataRecord не сериализуется)
    /// </summary>
    [Serializable]
    public class TaskRecord : Hashtable
    {
        public TaskRecord() { }

        protected TaskRecord(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public static implicit operator TaskRecord(DbDataRecord record)
        {
            if (record == null) return null;
            TaskRecord result = new TaskRecord();
            for (int i = 0; i < record.FieldCount; i++)
            {
                result.Add(record.GetName(i).ToUpper(), record.GetValue(i));
            }
            return result;
        }
    }

    /// <summary>
    /// Данные, которыми обмениваются терминал и сервер
    /// </summary>
    [Serializable]
    public class DataTransport
    {
        public Command Command { get; set; }
        public Hashtable HashTable { get; set; }
        public int IdCustomer { get; set; }
        public int Id_task { get; set; }
        public Categor Categor { get; set; }
        public ExamResult Result { get; set; }
        public DataTable Table { get; set; }
        public List<Hashtable> FillTasks { get; set; }
        public TaskRecord Record { get; set; }
    }
}
