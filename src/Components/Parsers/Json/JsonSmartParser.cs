/*
 * Exposes one shared Parser through static members, so a logger or custom parser set here applies
 * to every later Parse call.
 */
using System;
using Nornerio.Bamboo.Debug;
using Nornerio.Bamboo.Parsers.JsonParser;
using LitJson;

namespace Components.Parsers.Json
{
    public class JsonSmartParser
    {
        private readonly static Parser _parser = new Parser();

        public static Parser Parser => _parser;
        public static ILogger Logger
        {
            get => _parser.Logger;
            set => _parser.Logger = value;
        }
        /// <summary>
        /// This changes the shared parser, so register it before parsing values of T.
        /// </summary>
        public static void RegisterCustomParser<T>(Parser.ParserDelegate<T> parserFunc)
        {
            _parser.RegisterCustomParser(parserFunc);
        }

        public static T Parse<T>(string json)
        {
            return _parser.Parse<T>(json);
        }

        public static T Parse<T>(JsonData data)
        {
            return _parser.Parse<T>(data);
        }

        /// <summary>
        /// Returns the bind name the parser holds for this enum value, else the member name from
        /// ToString.
        /// </summary>
        public static string EnumToJsonString<T>(T enumData) where T : Enum
        {
            if (_parser.TryGetBindNameFromEnum(enumData, out var jsonName))
            {
                return jsonName;
            }
            return enumData.ToString();
        }
    }
}
