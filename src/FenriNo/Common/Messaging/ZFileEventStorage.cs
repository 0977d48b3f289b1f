/*
 * Holds a list of events in memory and persists it as a JSON file under the application's
 * persistent data path. Reads come from the in-memory list. Each change calls UpdateEventsToSave,
 * and queued QueueItem entries are written to disk by one background thread shared by all
 * instances with the same TEvent. The load path deserializes polymorphic JSON only after every
 * "$type" entry resolves to a type from an allowed set; otherwise it starts empty. An instance
 * count ties the thread's lifetime to the live storages, so the last Dispose stops it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.Common.Messaging
{
  public partial class ZFileEventStorage<TEvent> : ZIEventHolder<TEvent>, IDisposable, ZIMessageHolder<TEvent>
    where TEvent : ZIEvent
  {
    /// <summary>
    /// TypeNameHandling.All writes "$type" metadata on save and honours it on load, which is why
    /// Load checks those names first.
    /// </summary>
    protected static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings()
    {
      TypeNameHandling = TypeNameHandling.All
    };
    private static readonly DefaultSerializationBinder _typeBinder = new DefaultSerializationBinder();
    /// <summary>
    /// Static fields exist once per closed generic type, so each TEvent gets its own count, queue,
    /// thread and reset event.
    /// </summary>
    private static int _instanceCount = 0;
    private static ConcurrentQueue<ZFileEventStorage<TEvent>.QueueItem> _saveQueue = new ConcurrentQueue<ZFileEventStorage<TEvent>.QueueItem>();
    private List<TEvent> _cachedEvents;
    private string _filePath;
    private static Thread _saveToDiskThread;
    private static ManualResetEvent _manualResetEvent;

    public ZFileEventStorage(string name)
    {
      ZFileEventStorage<TEvent>._instanceCount++;
      this._filePath = Path.Combine(Application.persistentDataPath, string.Format("{0}.json", name));
      this._cachedEvents = this.Load();
      // Only the first instance for this TEvent creates the reset event and starts the background
      // writer; later instances reuse them.
      if (ZFileEventStorage<TEvent>._saveToDiskThread != null)
        return;
      ZFileEventStorage<TEvent>._manualResetEvent = new ManualResetEvent(true);
      ZFileEventStorage<TEvent>._saveToDiskThread = new Thread(new ThreadStart(ZFileEventStorage<TEvent>.Process));
      ZFileEventStorage<TEvent>._saveToDiskThread.Name = "event_file_storage_thread";
      // A background thread does not keep the process alive on exit.
      ZFileEventStorage<TEvent>._saveToDiskThread.IsBackground = true;
      ZFileEventStorage<TEvent>._saveToDiskThread.Start();
    }

    public void Dispose()
    {
      --ZFileEventStorage<TEvent>._instanceCount;
      // Storages remain alive, so the shared thread and reset event are kept.
      if (ZFileEventStorage<TEvent>._instanceCount > 0)
        return;
      ZFileEventStorage<TEvent>._instanceCount = 0;
      ZFileEventStorage<TEvent>._manualResetEvent.Dispose();
      if (ZFileEventStorage<TEvent>._saveToDiskThread == null || !ZFileEventStorage<TEvent>._saveToDiskThread.IsAlive)
        return;
      ZFileEventStorage<TEvent>._saveToDiskThread.Interrupt();
      ZFileEventStorage<TEvent>._saveToDiskThread = (Thread) null;
    }

    public List<TEvent> GetAll()
    {
      return this._cachedEvents;
    }

    public List<T> Get<T>() where T : TEvent
    {
      // Null entries are skipped, so they never appear in typed results.
      return this._cachedEvents.Where(x =>
      {
        if (x != null)
          return x is T;
        return false;
      }).Cast<T>().ToList<T>();
    }

    public void Clear()
    {
      this._cachedEvents.Clear();
      this.UpdateEventsToSave();
    }

    public void Add(TEvent message)
    {
      this._cachedEvents.Add(message);
      this.UpdateEventsToSave();
    }

    public bool Contains(TEvent message)
    {
      return this._cachedEvents.Contains(message);
    }

    public void Remove(TEvent message)
    {
      this._cachedEvents.Remove(message);
      this.UpdateEventsToSave();
    }

    public void RemoveAll<T>() where T : TEvent
    {
      this._cachedEvents.RemoveAll(x => x is T);
      this.UpdateEventsToSave();
    }

    private List<TEvent> Load()
    {
      List<ZIEvent> zievents = new List<ZIEvent>();
      try
      {
        // A missing file, unparsable JSON or any read error yields an empty list, because the
        // catch swallows the exception.
        if (ZFileApi.instance.FileExists(this._filePath))
        {
          string json = ZFileApi.instance.ReadFile(this._filePath);
          // If any type name is outside the allowed set, the whole file is ignored and the storage
          // starts empty.
          if (ZFileEventStorage<TEvent>.HasOnlyKnownTypes(json))
            zievents = JsonConvert.DeserializeObject<List<ZIEvent>>(json, ZFileEventStorage<TEvent>._jsonSerializerSettings);
        }
      }
      catch (Exception ex)
      {
      }
      return zievents.Cast<TEvent>().ToList<TEvent>();
    }

    private static bool HasOnlyKnownTypes(string json)
    {
      // A bare JSON value has no properties and so no "$type" entries to reject.
      JContainer root = JToken.Parse(json) as JContainer;
      if (root == null)
        return true;
      foreach (JProperty property in root.Descendants().OfType<JProperty>())
      {
        if (property.Name != "$type")
          continue;
        if (property.Value.Type != JTokenType.String || !ZFileEventStorage<TEvent>.IsKnownType(ZFileEventStorage<TEvent>.BindTypeName((string) property.Value)))
          return false;
      }
      return true;
    }

    private static Type BindTypeName(string fullName)
    {
      int depth = 0;
      // Splits "Type, Assembly" at the first comma outside brackets. For "List`1[[A, X]],
      // mscorlib" the commas inside [[...]] are skipped, giving type "List`1[[A, X]]" and assembly
      // "mscorlib".
      for (int i = 0; i < fullName.Length; i++)
      {
        char c = fullName[i];
        if (c == '[')
          depth++;
        else if (c == ']')
          depth--;
        else if (c == ',' && depth == 0)
          return ZFileEventStorage<TEvent>._typeBinder.BindToType(fullName.Substring(i + 1).Trim(), fullName.Substring(0, i).Trim());
      }
      // No top-level comma means no assembly name, so the binder resolves the bare type name.
      return ZFileEventStorage<TEvent>._typeBinder.BindToType((string) null, fullName.Trim());
    }

    private static bool IsKnownType(Type type)
    {
      if (type == null)
        return false;
      // Arrays and closed generics are allowed only when their element type, or their definition
      // and every type argument, are allowed themselves.
      if (type.IsArray)
        return ZFileEventStorage<TEvent>.IsKnownType(type.GetElementType());
      if (type.IsGenericType && !type.IsGenericTypeDefinition)
        return ZFileEventStorage<TEvent>.IsKnownType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsKnownType);
      return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof (string) || type.Namespace == "System.Collections.Generic" || typeof (ZIEvent).IsAssignableFrom(type) || type.Assembly == typeof (ZIEvent).Assembly || type.Assembly == typeof (TEvent).Assembly;
    }

    private static void Process()
    {
      ZFileEventStorage<TEvent>.QueueItem result = (ZFileEventStorage<TEvent>.QueueItem) null;
      try
      {
        do
        {
          // Blocks until the reset event is signalled, drains the whole queue, then resets and
          // waits again. The loop exits once no storages remain.
          ZFileEventStorage<TEvent>._manualResetEvent.WaitOne();
          while (ZFileEventStorage<TEvent>._saveQueue.Count > 0)
          {
            if (ZFileEventStorage<TEvent>._saveQueue.TryDequeue(out result) && result != null)
              ZFileEventStorage<TEvent>.Save(result.filePath, result.events);
          }
          ZFileEventStorage<TEvent>._manualResetEvent.Reset();
        }
        while (ZFileEventStorage<TEvent>._instanceCount > 0);
      }
      catch (ThreadAbortException ex)
      {
      }
      catch (ThreadInterruptedException ex)
      {
      }
      catch (Exception ex)
      {
        Debug.LogException(ex);
      }
    }

    private static void Save(string filePath, List<ZIEvent> events)
    {
      string json = JsonConvert.SerializeObject(events, ZFileEventStorage<TEvent>._jsonSerializerSettings);
      // FileMode.Create truncates any existing file, so each save replaces the full list; the
      // UTF8Encoding(false) writer adds no byte-order mark.
      using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
      {
        using (TextWriter textWriter = (TextWriter) new StreamWriter((Stream) fileStream, (Encoding) new UTF8Encoding(false)))
          textWriter.Write(json);
      }
    }

    private class QueueItem
    {
      public string filePath;
      public List<ZIEvent> events;
    }
  }
}
