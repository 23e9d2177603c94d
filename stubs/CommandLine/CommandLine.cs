// Stand-in for the CommandLineParser 1.9 API (the registry serves only 2.x): the members src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CommandLine
{
    public class OptionAttribute(char shortName, string longName) : Attribute
    {
        internal string Name = "-" + shortName + "/--" + longName;
        public bool Required;
        public string HelpText;
        public object DefaultValue;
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

        internal static List<(PropertyInfo Property, OptionAttribute Option)> Options(object options)
        {
            return options.GetType().GetProperties().Select(p => (p, p.GetCustomAttribute<OptionAttribute>())).Where(o => o.Item2 != null).ToList();
        }

        internal static PropertyInfo State(object options)
        {
            // First throws when no property carries ParserStateAttribute, so every options class
            // must declare one for this stub; the library treats that property as optional.
            return options.GetType().GetProperties().First(p => p.IsDefined(typeof(ParserStateAttribute)));
        }

        public bool ParseArguments(string[] args, object options)
        {
            var state = new Parser();
            var all = Options(options);
            all.ForEach(o => o.Property.SetValue(options, o.Option.DefaultValue));
            State(options).SetValue(options, state);
            var help = args.Contains("--help");
            for (var i = 0; i < args.Length && !help; i++)
            {
                var (property, option) = all.FirstOrDefault(o => o.Option.Name.Split('/').Contains(args[i]));
                all.Remove((property, option));
                if (option == null)
                {
                    state.Errors.Add(args[i] + " is an unknown option.");
                }
                else if (property.PropertyType == typeof(bool))
                {
                    property.SetValue(options, true);
                }
                else if (i + 1 < args.Length && !args[i + 1].StartsWith("-"))
                {
                    // Only string and bool option properties work here, because the raw argument
                    // is assigned as is, whereas the library converts the value to the property's
                    // type.
                    property.SetValue(options, args[++i]);
                }
                else
                {
                    state.Errors.Add(option.Name + " option has no value.");
                }
            }
            state.Errors.AddRange(all.Where(o => o.Option.Required && !help).Select(o => o.Option.Name + " required option is missing."));
            if (!help && state.Errors.Count == 0)
            {
                return true;
            }
            Console.Error.Write(options.GetType().GetMethods().First(m => m.IsDefined(typeof(HelpOptionAttribute))).Invoke(options, null));
            return false;
        }
    }
}

namespace CommandLine.Text
{
    public class HelpText
    {
        private List<string> errors;
        private string preOptionsLines = "";
        private string optionLines = "";

        public static HelpText AutoBuild(object options, Action<HelpText> onError)
        {
            var help = new HelpText { errors = ((IParserState)Parser.State(options).GetValue(options))?.Errors };
            foreach (var (_, option) in Parser.Options(options))
            {
                var names = option.Name.Replace("/", ", ").PadRight(18);
                help.optionLines += "  " + names + (option.Required ? "Required. " : "") + option.HelpText + "\n";
            }
            if (help.errors?.Count > 0)
            {
                onError(help);
            }
            return help;
        }

        public static void DefaultParsingErrorsHandler(object options, HelpText current)
        {
            current.AddPreOptionsLine("ERROR(S):");
            current.errors.ForEach(e => current.AddPreOptionsLine("  " + e));
        }

        public void AddPreOptionsLine(string line)
        {
            preOptionsLines += line + "\n";
        }

        public static implicit operator string(HelpText help)
        {
            return help.preOptionsLines + "\n" + help.optionLines + "  --help            Display this help screen.\n";
        }
    }
}
