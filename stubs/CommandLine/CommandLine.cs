// Stand-in for the CommandLineParser 1.9 API (the registry serves only 2.x): the members src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CommandLine
{
    public class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            Name = "-" + shortName + "/--" + longName;
        }

        internal string Name { get; }
        public bool Required { get; set; }
        public string HelpText { get; set; }
        public object DefaultValue { get; set; }
    }

    public class ParserStateAttribute : Attribute
    {
    }

    public class HelpOptionAttribute : Attribute
    {
    }

    public interface IParserState
    {
        List<string> Errors { get; }
    }

    public class Parser : IParserState
    {
        public static readonly Parser Default = new Parser();

        public List<string> Errors { get; } = new List<string>();

        internal static IEnumerable<(PropertyInfo Property, OptionAttribute Option)> Options(object options)
        {
            return options.GetType().GetProperties().Select(p => (p, p.GetCustomAttribute<OptionAttribute>())).Where(o => o.Item2 != null);
        }

        internal static PropertyInfo State(object options)
        {
            return options.GetType().GetProperties().First(p => p.IsDefined(typeof(ParserStateAttribute)));
        }

        public bool ParseArguments(string[] args, object options)
        {
            var state = new Parser();
            var all = Options(options).ToList();
            all.ForEach(o => o.Property.SetValue(options, o.Option.DefaultValue));
            var help = args.Contains("--help");
            for (var i = 0; i < args.Length && !help; i++)
            {
                var match = all.FirstOrDefault(o => o.Option.Name.Split('/').Contains(args[i]));
                if (match.Option == null)
                {
                    state.Errors.Add(args[i] + " is an unknown option.");
                    continue;
                }
                all.Remove(match);
                if (match.Property.PropertyType == typeof(bool))
                {
                    match.Property.SetValue(options, true);
                }
                else if (i + 1 < args.Length && !args[i + 1].StartsWith("-"))
                {
                    match.Property.SetValue(options, args[++i]);
                }
                else
                {
                    state.Errors.Add(match.Option.Name + " option has no value.");
                }
            }
            if (!help)
            {
                state.Errors.AddRange(all.Where(o => o.Option.Required).Select(o => o.Option.Name + " required option is missing."));
            }
            State(options).SetValue(options, state);
            if (help || state.Errors.Count > 0)
            {
                var usage = options.GetType().GetMethods().First(m => m.IsDefined(typeof(HelpOptionAttribute)));
                Console.Error.Write(usage.Invoke(options, null));
                return false;
            }
            return true;
        }
    }
}

namespace CommandLine.Text
{
    public class HelpText
    {
        private readonly List<string> preOptionsLines = new List<string>();
        private readonly List<string> optionLines = new List<string>();

        public static HelpText AutoBuild(object options, Action<HelpText> onError)
        {
            var help = new HelpText();
            foreach (var o in Parser.Options(options))
            {
                var required = o.Option.Required ? "Required. " : "";
                help.optionLines.Add("  " + o.Option.Name.Replace("/", ", ").PadRight(18) + required + o.Option.HelpText);
            }
            help.optionLines.Add("  --help            Display this help screen.");
            if (((IParserState)Parser.State(options).GetValue(options))?.Errors.Count > 0)
            {
                onError(help);
            }
            return help;
        }

        public static void DefaultParsingErrorsHandler(object options, HelpText current)
        {
            current.AddPreOptionsLine("ERROR(S):");
            ((IParserState)Parser.State(options).GetValue(options)).Errors.ForEach(e => current.AddPreOptionsLine("  " + e));
        }

        public void AddPreOptionsLine(string line)
        {
            preOptionsLines.Add(line);
        }

        public static implicit operator string(HelpText help)
        {
            return string.Join(Environment.NewLine, help.preOptionsLines.Append("").Concat(help.optionLines)) + Environment.NewLine;
        }
    }
}
