/*
 * Declares the contract for pooled scripts: setup from arguments, clearing, recovery and idle-time
 * tracking.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public interface IScriptPool
{
    bool Init(object[] obj);
    void Clear();
    void RecoveryScriptPool();
    bool IsIdle { get; set; }
    DateTime idleStartTime { get; set; }
    float recoveryTimeMargin { get; set; }
    bool IsCanRecovery();
}
