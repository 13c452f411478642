/*
 * Implements SaveFile on top of a Cognito sync dataset opened through GRCognito, so
 * GRCognito.Initialize must have run first. Every value is stored as a string under its key.
 * Getters return the caller's default when the key is absent and otherwise parse the text, while
 * setters write the value's string form. Synchronize and Resolve pass straight to the dataset,
 * whose success, failure and conflict events go to the callbacks given to the constructor.
 */
using Amazon.CognitoSync.SyncManager;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

public class ObfuscatedSyncFile : SaveFile				                                    // A SaveFile wrapper around Cognito's sync dataset
{
    /// <summary>
    /// Receives the conflicting records and returns true to let the sync continue, or false to
    /// cancel it.
    /// </summary>
    public delegate bool                                SyncConflictDelegate            (List<SyncConflict> conflicts);

    protected                                           Dataset                         _dataSet;
    protected                                           Action                          _onSyncSuccess;
    protected                                           Action                          _onSyncFailure;
    protected                                           SyncConflictDelegate            _onSyncConflict;

    /// <summary>
    /// The callbacks are stored before the dataset is opened. Any of them may be null, because each
    /// callback method checks before invoking.
    /// </summary>
    public                                              ObfuscatedSyncFile              (string name, Action onSuccess, Action onFailure, SyncConflictDelegate onConflict)
    {
        _onSyncSuccess = onSuccess;
        _onSyncFailure = onFailure;
        _onSyncConflict = onConflict;

        _dataSet = GRCognito.OpenOrCreateDataset(name);

        // Success and failure handlers are added with +=, while the conflict handler is assigned,
        // replacing any handler already set on the dataset.
        _dataSet.OnSyncSuccess += OnSyncSuccess;
        _dataSet.OnSyncFailure += OnSyncFailure;
        _dataSet.OnSyncConflict = OnSyncConflict;
    }

    /// <summary>
    /// The outcome arrives later through OnSyncSuccess, OnSyncFailure or OnSyncConflict.
    /// </summary>
    public void                                         Synchronize                     ()                                                      { _dataSet.Synchronize(); }
    /// <summary>
    /// Passes the chosen records to the dataset to settle conflicts.
    /// </summary>
    public void                                         Resolve                         (List<Record> records)                                  { _dataSet.Resolve(records); }       
    /// <summary>
    /// The as cast yields null if GetAll returns any other dictionary type.
    /// </summary>
    public Dictionary<string, string>                   GetValues                       ()                                                      { return _dataSet.GetAll() as Dictionary<string, string>; }

    public override void                                Save                            ()                                                      { }                                 // No need to save because the SyncBehaviour takes care of uploading data immediately
    public override string                              GetString                       (string key, string returnDefault = null)               
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        return value; 
    }
    public override void                                SetString                       (string key, string val)                                
    { 
        // A null value is ignored rather than stored, so SetString cannot clear a key.
        if (val == null)
            return;
        _dataSet.Put(key, val); 
    }
    /// <summary>
    /// int.Parse throws on text that is not an integer, for example text written by SetString under
    /// the same key.
    /// </summary>
    public override int                                 GetInt                          (string key, int returnDefault = 0)                     
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        return int.Parse(value); 
    }
    /// <summary>
    /// Written with ToString and read back with int.Parse, so 42 is stored as the text 42.
    /// </summary>
    public override void                                SetInt                          (string key, int val)                                   { _dataSet.Put(key, val.ToString()); }
    public override long                                GetLong                         (string key, long returnDefault = 0)                    
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        return long.Parse(value); 
    }
    public override void                                SetLong                         (string key, long val)                                  { _dataSet.Put(key, val.ToString()); }
    public override float                               GetFloat                        (string key, float returnDefault = 0)                   
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        // Written and parsed in the invariant culture, so every device reads the same value.
        return float.Parse(value, CultureInfo.InvariantCulture); 
    }
    public override void                                SetFloat                        (string key, float val)                                 { _dataSet.Put(key, val.ToString(CultureInfo.InvariantCulture)); }
    public override uint                                GetUInt                         (string key, uint returnDefault = 0)                    
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        return uint.Parse(value); 
    }
    public override void                                SetUInt                         (string key, uint val)                                  { _dataSet.Put(key, val.ToString()); }
    /// <summary>
    /// bool.Parse accepts the True and False text that bool.ToString writes.
    /// </summary>
    public override bool                                GetBool                         (string key, bool returnDefault = false)                
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        return bool.Parse(value); 
    }
    public override void                                SetBool                         (string key, bool val)                                  { _dataSet.Put(key, val.ToString()); }
    /// <summary>
    /// The value is stored as a tick count, so a value saved with Ticks 10 reads back as new
    /// DateTime(10). The Kind is not stored, so the result comes back as Unspecified.
    /// </summary>
    public override DateTime                            GetDateTime                     (string key, DateTime returnDefault)                    
    { 
        string value = _dataSet.Get(key); 
        if (value == null) 
            return returnDefault; 
        return new DateTime(long.Parse(value)); 
    }
    /// <summary>
    /// Ticks keeps the full precision of the value, unlike a formatted date string.
    /// </summary>
    public override void                                SetDateTime                     (string key, DateTime val)                              { _dataSet.Put(key, val.Ticks.ToString()); }

    /*******************/
    // Callbacks
    protected void                                      OnSyncSuccess                   (object obj, SyncSuccessEvent result)
    {	
        if (_onSyncSuccess != null)
            _onSyncSuccess.Invoke();
    }

    protected void                                      OnSyncFailure                   (object obj, SyncFailureEvent result)
    {
        Debug.Log("Failed sync: " + result.Exception.Message);
        if (_onSyncFailure != null)
            _onSyncFailure.Invoke();
    }

    protected bool                                      OnSyncConflict                  (Dataset data, List<SyncConflict> conflicts)
    {
        if (_onSyncConflict == null)
            return false;   // Cancel
        return _onSyncConflict(conflicts);
    }

    /// <summary>
    /// Logs the dataset and each merged dataset name, then declines.
    /// </summary>
    protected bool                                      OnDatasetMerged                 (Dataset dataset, List<string> datasetNames)
    {
        Debug.Log(dataset);
        for (int i = 0; i < datasetNames.Count; ++i)
            Debug.Log(datasetNames[i]);

        return false;   // Cancel completing the asynchronous call
    }
}
