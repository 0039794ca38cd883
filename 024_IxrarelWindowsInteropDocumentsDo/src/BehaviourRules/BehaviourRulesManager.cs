using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Interop.Documents.BehaviourRules
{
    /// <summary>
    /// Keeps the behaviour rules: the product's defaults, with the rules the user set on top of
    /// them. The user's rules are kept in the rules file.
    /// </summary>
    public class BehaviourRulesManager : IBehaviourRulesManager
    {
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof(BehaviourRulesManager));
        private readonly string _rulesFilePath;
        private readonly List<BehaviourRule> _rules = new List<BehaviourRule>();
        private readonly List<BehaviourRule> _userRules = new List<BehaviourRule>();
        private readonly object _sync = new object();

        public BehaviourRulesManager(string rulesFilePath, List<BehaviourRule> defaultRules)
        {
            _rulesFilePath = rulesFilePath;
            if (defaultRules != null)
            {
                _rules.AddRange(defaultRules);
            }
            foreach (var rule in Load())
            {
                Put(rule);
                _userRules.Add(rule);
            }
        }

        public DocumentSupportMode GetSupportMode(IntPtr hwnd, string processName, string className)
        {
            lock (_sync)
            {
                var best = _rules
                    .Select(rule => new { rule, match = rule.Match(hwnd, processName, className) })
                    .Where(x => x.match >= 0)
                    .OrderByDescending(x => x.match)
                    .ThenByDescending(x => x.rule.Priority)
                    .FirstOrDefault();
                return best?.rule.Mode ?? DocumentSupportMode.DefaultBehaviour;
            }
        }

        public void SetWindowSupportMode(IntPtr? hwnd, DocumentSupportMode mode, string processName, string className, bool temporary)
        {
            lock (_sync)
            {
                if (hwnd.HasValue)
                {
                    _rules.RemoveAll(r => r.Hwnd == hwnd);
                    _rules.Add(new BehaviourRule(false, 0, mode) { Hwnd = hwnd });
                    return;
                }
                var existing = _rules.FirstOrDefault(r => SameKey(r, processName, className));
                if (existing?.IsLocked == true)
                {
                    return;
                }
                var rule = new BehaviourRule(false, existing?.Priority ?? 1, mode, processName, className) { Description = existing?.Description };
                Put(rule);
                if (!temporary)
                {
                    _userRules.RemoveAll(r => SameKey(r, processName, className));
                    _userRules.Add(rule);
                    Save();
                }
            }
        }

        private void Put(BehaviourRule rule)
        {
            _rules.RemoveAll(r => SameKey(r, rule.ProcessName, rule.ClassName));
            _rules.Add(rule);
        }

        private static bool SameKey(BehaviourRule rule, string processName, string className)
        {
            return !rule.Hwnd.HasValue
                && string.Equals(rule.ProcessName ?? string.Empty, processName ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                && string.Equals(rule.ClassName ?? string.Empty, className ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        private List<BehaviourRule> Load()
        {
            if (string.IsNullOrEmpty(_rulesFilePath) || !File.Exists(_rulesFilePath))
            {
                return new List<BehaviourRule>();
            }
            try
            {
                using (var stream = File.OpenRead(_rulesFilePath))
                {
                    return (List<BehaviourRule>)new DataContractSerializer(typeof(List<BehaviourRule>)).ReadObject(stream);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Behaviour rules file could not be read: " + _rulesFilePath, ex);
                return new List<BehaviourRule>();
            }
        }

        private void Save()
        {
            if (string.IsNullOrEmpty(_rulesFilePath))
            {
                return;
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_rulesFilePath)));
                using (var stream = File.Create(_rulesFilePath))
                {
                    new DataContractSerializer(typeof(List<BehaviourRule>)).WriteObject(stream, _userRules);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Behaviour rules file could not be written: " + _rulesFilePath, ex);
            }
        }
    }
}
