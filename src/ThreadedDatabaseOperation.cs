/*
 * Runs one match database task on a background thread and lets the caller poll for its end. The
 * constructor picks the task: serializing an AuthoritativeMatch into a DBMatch, or saving a match
 * pair. The input is held in obj. Start launches a new thread for whichever delegate is set. That
 * thread stores the result in serializedMatch, or any exception in thrownException, and then marks
 * the operation done. Once IsDone is true, callers should check thrownException before using
 * serializedMatch.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;


using CymeMex.Models.DTO.v1;

using CymeMex.Client.Database.Models;

public class ThreadedDatabaseOperation
{
    private object lockObj = new object();
    private object lockObj2 = new object();

    private bool isDone;
    private bool hasStarted;

    /// <summary>
    /// Holds an exception from the worker so the caller can see it, since an exception left
    /// unhandled on a worker thread would end the process.
    /// </summary>
    private Exception exception;

    public volatile DBMatch serializedMatch;
    /// <summary>
    /// Boxed input, cast back inside the worker to the type its constructor took.
    /// </summary>
    public volatile object obj;

    public Func<AuthoritativeMatch, DBMatch> SerializationActionDelegate;
    public Action<KeyValuePair<DBMatch, AuthoritativeMatch>> DatabaseSaveActionDelegate;

    public ThreadedDatabaseOperation(Func<AuthoritativeMatch, DBMatch> func,
                                     AuthoritativeMatch obj)
    {
        this.SerializationActionDelegate = func;
        this.obj = obj;
    }

    public ThreadedDatabaseOperation(
        Action<KeyValuePair<DBMatch, AuthoritativeMatch>> action,
        KeyValuePair<DBMatch, AuthoritativeMatch> obj)
    {
        this.DatabaseSaveActionDelegate = action;
        this.obj = obj;
    }

    public Exception thrownException
    {
        get
        {
            return this.exception;
        }
        set
        {
            this.exception = value;
        }
    }

    public bool IsDone
    {
        get
        {
            bool retv;
            lock (lockObj)
            {
                retv = this.isDone;
            }
            return retv;
        }
        set
        {
            lock (lockObj)
            {
                this.isDone = value;
            }
        }
    }

    public bool HasStarted
    {
        get {
            bool retv;
            lock (lockObj2)
            {
                retv = this.hasStarted;
            }
            return retv;
        }
        set {
            lock (lockObj2)
            {
                this.hasStarted = value;
            }
        }
    }

    /// <summary>
    /// Throws only if both delegates are null, which neither constructor leaves; the serialization
    /// delegate wins when both are set.
    /// </summary>
    public void Start()
    {
        Thread workerThread;

        if (this.SerializationActionDelegate != null)
        {
            workerThread = new Thread(() =>
            {
                try {
                    this.serializedMatch = this.SerializationActionDelegate(
                        (AuthoritativeMatch) this.obj
                        );
                }
                catch (Exception ex) {
                    this.thrownException = ex;
                }

                // Set after the try/catch, so the operation is marked done whether the delegate
                // returned or threw.
                this.isDone = true;
            });
        }
        else if (this.DatabaseSaveActionDelegate != null)
        {
            workerThread = new Thread(() =>
            {
                try {
                    this.DatabaseSaveActionDelegate(
                        (KeyValuePair<DBMatch, AuthoritativeMatch>)this.obj
                        );
                }
                catch (Exception ex) {
                    thrownException = ex;
                }

                this.isDone = true;
            });
        }
        else
        {
            throw new Exception(
                "expected either database save or serialization delegate not to be null"
                );
        }

        this.hasStarted = true;
        workerThread.Start();
    }
}
