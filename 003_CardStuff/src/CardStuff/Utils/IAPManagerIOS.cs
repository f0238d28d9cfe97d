/*
 * Wraps a native iOS payment object that is driven by method-name calls and reports results as
 * queued events. Init asks for product info on the unlock item. RestorePurchases and Buy start
 * native requests and then poll every 100 ms until a finished flag flips or a timeout runs out.
 * Those flags and result fields are set only by Process, which drains the event queue and yields
 * product IDs. Process must therefore be enumerated regularly, or every pending Buy or
 * RestorePurchases call will time out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Base.Utils;
using Godot;
using Godot.Collections;

namespace CardStuff.Utils
{
  /// <summary>
  ///   Handles asynchronous iOS-specific logic for the IAPManager
  /// </summary>
  class IAPManagerIOS
  {
    /// <summary>
    /// Native payment object; each operation is a Call by method name, and numeric replies use 0
    /// for success.
    /// </summary>
    private readonly Godot.Object payment;
    private readonly Godot.Node node;

    /// <summary>
    /// These result fields are written by Process and read by the polling loops in RestorePurchases
    /// and Buy.
    /// </summary>
    private int restoreResult;
    private int purchaseResult;
    private string purchaseError;
    /// <summary>
    /// Seconds gathered since the event queue was last drained.
    /// </summary>
    private float iOSProcessTimer = 0f;
    /// <summary>
    /// True means idle, so the first RestorePurchases or Buy call may start; it is set to false
    /// while a request is in flight.
    /// </summary>
    private bool restoreFinished = true;
    private bool purchaseFinished = true;

    public IAPManagerIOS(Godot.Object payment, Godot.Node node)
    {
      this.payment = payment;
      this.node = node;
    }

    /// <summary>
    ///   Request initial product data
    /// </summary>
    public void Init()
    {
      try
      {
        var res = this.payment.Call("request_product_info", new object[]
        {
          new Godot.Collections.Dictionary {["product_ids"] = new string[] {IAPManager.UnlockItemID}},
        });
        // Auto-finishing transactions is turned on only when the product request returns the
        // integer 0.
        if (res is int errorCode && errorCode == 0)
        {
          this.payment.Call("set_auto_finish_transaction", new object[] {true});
        }
      }
      catch (Exception e)
      {
        O11YHelper.Notify(this.node, e);
      }
    }

    /// <summary>
    /// Process result events from iOS
    /// </summary>
    public IEnumerable<string> Process(float delta)
    {
      // Process is an iterator, so none of this runs, not even the timer update, until the caller
      // enumerates the result.
      this.iOSProcessTimer += delta;
      if (this.iOSProcessTimer < 1f)
      {
        yield break;
      }
      // Drains every pending event in one pass. A missing or non-integer count ends the loop like
      // a count of zero.
      while (true)
      {
        var eventCountRes = this.payment.Call("get_pending_event_count");
        if (!(eventCountRes is int pendingEventCount) || pendingEventCount <= 0)
        {
          break;
        }
        var vv = this.payment.Call("pop_pending_event");
        // Events without a string "result" entry end up in the else branch and throw.
        if (vv is Dictionary v && v.TryGet("result", out string resValue))
        {
          var eventType = v.GetOr("type", "unknown");
          switch (eventType)
          {
            case "product_info":
              // This continue applies to the while loop, so the next event is popped.
              continue;
            case "purchase" when resValue == "ok":
              this.purchaseFinished = true;
              this.purchaseResult = 0;
              if (v.TryGet("product_id", out string productID))
              {
                yield return productID;
              }
              break;
            case "purchase" when resValue == "error":
              this.purchaseFinished = true;
              this.purchaseResult = -1;
              // An error value that is not a string becomes an empty message.
              this.purchaseError = v.Contains(key: "error") ? v["error"] as string ?? "" : "";
              break;
            case "purchase":
              break;
            case "restore" when resValue == "ok":
              // A restore "ok" event only yields the restored product and leaves restoreFinished
              // alone; the "completed" event is what ends the wait.
              if (v.TryGet("product_id", out string productIDs))
              {
                yield return productIDs;
              }
              break;
            case "restore" when resValue == "error":
              this.restoreFinished = true;
              this.restoreResult = -1;
              break;
            case "restore" when resValue == "completed":
              this.restoreFinished = true;
              this.restoreResult = 0;
              break;
            case "restore":
              break;
            default:
              throw new Exception($"unknown event type {eventType} detected");
          }
        }
        else
        {
          throw new Exception($"Received unexpected event object: {vv}");
        }
      }
      // Subtracting rather than resetting keeps the leftover time: with deltas of 0.4, the timer
      // reads 0.4, 0.8 and 1.2, drains the queue, then drops to 0.2. A throw skips this line, so
      // the next call drains the queue again at once.
      this.iOSProcessTimer -= 1f;
    }

    /// <summary>
    /// Asynchronous function to restore previous purchases
    /// </summary>
    public async Task<int> RestorePurchases(float waitTime)
    {
      try
      {
        if (!this.restoreFinished)
        {
          // -2 means a restore is already running.
          return -2;
        }
        this.restoreFinished = false;
        var res = this.payment.Call("restore_purchases");
        if (res is int errorCode && errorCode == 0)
        {
          var timeout = waitTime;
          // Each pass takes off 0.1 and waits 100 ms, so a waitTime of 2 gives about 20 passes, or
          // roughly two seconds.
          while (!restoreFinished && timeout > 0)
          {
            timeout -= 0.1f;
            await Task.Delay(100);
          }
          if (this.restoreFinished)
          {
            return this.restoreResult;
          }
          // On timeout the flag is reset so a later restore can begin, and -1 is returned.
          this.restoreFinished = true;
          return -1;
        }
        throw new Exception($"IAP: failed restoring purchases: {res}");
      }
      catch (Exception e)
      {
        O11YHelper.Notify(this.node, e);
        return -1;
      }
    }

    /// <summary>
    ///   Asynchronous purchase function
    /// </summary>
    public async Task<(int, string)> Buy(string productID)
    {
      try
      {
        if (!this.purchaseFinished)
        {
          return (-2, "another purchase still pending");
        }
        this.purchaseFinished = false;
        // The restore result is thrown away; the purchase goes ahead either way.
        await this.RestorePurchases(waitTime: 2);
        var res = this.payment.Call("purchase", new object[]
        {
          new Godot.Collections.Dictionary()
          {
            ["product_id"] = productID,
          },
        });
        if (res is int resValue && resValue == 0)
        {
          // At 0.1 per 100 ms pass, this is about ten seconds of polling.
          float timeout = 10f;
          while (!this.purchaseFinished && timeout > 0)
          {
            timeout -= 0.1f;
            await Task.Delay(100);
          }
          if (this.purchaseFinished && this.purchaseResult == 0)
          {
            return (0, "Success");
          }
          if (this.purchaseFinished && this.purchaseResult != 0)
          {
            // Here purchaseResult is -1 and the message comes from the error event.
            return (this.purchaseResult, this.purchaseError);
          }
          this.purchaseFinished = true;
          return (-1, $"timeout while purchasing");
        }
        // A non-zero integer from the native call is passed back as the result code.
        if (res is int resCode)
        {
          return (resCode, $"Failed buying {productID}: {resCode}");
        }
        return (-1, $"Failed buying {productID}: {res}");
      }
      catch (Exception e)
      {
        O11YHelper.Notify(this.node, e);
        return (-1, "unknown error");
      }
    }
  }
}
