// Stand-in for Robertluo.Edn (the F# EDN library of the pull API; not served): Edn.Parse, the EDN
// text reader (nil, booleans, strings, characters, integers with N, floats with M, symbols,
// keywords, lists, vectors, sets, maps, #uuid, #inst, other tags, #_ discards and ; comments).
// Malformed text throws FormatException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;
using Microsoft.FSharp.Collections;

namespace Robertluo
{
    public abstract partial class Edn
    {
        /// <summary>Reads one EDN value; anything but whitespace after it is an error.</summary>
        public static Edn Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            var reader = new Reader(text);
            var value = reader.ReadValue();
            reader.SkipSpace();
            if (!reader.AtEnd)
            {
                throw reader.Error("unexpected text after the value");
            }
            return value;
        }

        private sealed class Reader
        {
            private readonly string _s;
            private int _i;

            public Reader(string s)
            {
                _s = s;
            }

            public bool AtEnd => _i >= _s.Length;

            public FormatException Error(string what)
            {
                return new FormatException($"EDN: {what} at {_i}");
            }

            public void SkipSpace()
            {
                while (_i < _s.Length)
                {
                    var c = _s[_i];
                    if (char.IsWhiteSpace(c) || c == ',')
                    {
                        _i++;
                    }
                    else if (c == ';')
                    {
                        while (_i < _s.Length && _s[_i] != '\n')
                        {
                            _i++;
                        }
                    }
                    else if (c == '#' && _i + 1 < _s.Length && _s[_i + 1] == '_')
                    {
                        _i += 2;
                        ReadValue();
                    }
                    else
                    {
                        return;
                    }
                }
            }

            public Edn ReadValue()
            {
                SkipSpace();
                if (AtEnd)
                {
                    throw Error("unexpected end of text");
                }
                var c = _s[_i];
                switch (c)
                {
                    case '(':
                        _i++;
                        return NewEList(ReadItems(')').ToArray());
                    case '[':
                        _i++;
                        return NewEVector(ReadItems(']').ToArray());
                    case '{':
                    {
                        _i++;
                        var items = ReadItems('}');
                        if (items.Count % 2 != 0)
                        {
                            throw Error("map with an odd number of forms");
                        }
                        var pairs = new List<Tuple<Edn, Edn>>();
                        for (var k = 0; k < items.Count; k += 2)
                        {
                            pairs.Add(Tuple.Create(items[k], items[k + 1]));
                        }
                        return NewEMap(new FSharpMap<Edn, Edn>(pairs));
                    }
                    case ')':
                    case ']':
                    case '}':
                        throw Error("unmatched '" + c + "'");
                    case '"':
                        return NewEString(ReadString());
                    case '\\':
                        return NewECharacter(ReadChar());
                    case ':':
                    {
                        _i++;
                        var token = ReadToken();
                        if (token.Length == 0 || token.StartsWith(":"))
                        {
                            throw Error("bad keyword");
                        }
                        return NewEKeyword(SplitName(token, (ns, name) => new Keyword(ns, name)));
                    }
                    case '#':
                        return ReadDispatch();
                }

                var tok = ReadToken();
                if (tok.Length == 0)
                {
                    throw Error("unexpected '" + c + "'");
                }
                if (char.IsDigit(tok[0]) || ((tok[0] == '-' || tok[0] == '+') && tok.Length > 1 && char.IsDigit(tok[1])))
                {
                    return ReadNumber(tok);
                }
                switch (tok)
                {
                    case "nil": return ENull;
                    case "true": return NewEBool(true);
                    case "false": return NewEBool(false);
                }
                return NewESymbol(tok);
            }

            private List<Edn> ReadItems(char close)
            {
                var items = new List<Edn>();
                while (true)
                {
                    SkipSpace();
                    if (AtEnd)
                    {
                        throw Error("missing '" + close + "'");
                    }
                    if (_s[_i] == close)
                    {
                        _i++;
                        return items;
                    }
                    items.Add(ReadValue());
                }
            }

            private Edn ReadDispatch()
            {
                _i++;
                if (AtEnd)
                {
                    throw Error("unexpected end after '#'");
                }
                if (_s[_i] == '{')
                {
                    _i++;
                    return NewESet(new FSharpSet<Edn>(ReadItems('}')));
                }
                if (_s[_i] == '#')
                {
                    _i++;
                    switch (ReadToken())
                    {
                        case "Inf": return NewEFloat(double.PositiveInfinity);
                        case "-Inf": return NewEFloat(double.NegativeInfinity);
                        case "NaN": return NewEFloat(double.NaN);
                        default: throw Error("bad symbolic value");
                    }
                }
                var tag = ReadToken();
                if (tag.Length == 0)
                {
                    throw Error("bad tag");
                }
                var value = ReadValue();
                if (tag == "uuid" && value is EString u)
                {
                    if (!Guid.TryParse(u.Item, out var guid))
                    {
                        throw Error("bad #uuid");
                    }
                    return NewEUuid(guid);
                }
                if (tag == "inst" && value is EString t)
                {
                    if (!DateTimeOffset.TryParse(t.Item, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var inst))
                    {
                        throw Error("bad #inst");
                    }
                    return NewEInst(inst);
                }
                return NewETagged(tag, value);
            }

            private static bool IsDelimiter(char c)
            {
                return char.IsWhiteSpace(c) || c == ',' || c == '(' || c == ')' || c == '[' || c == ']' ||
                       c == '{' || c == '}' || c == '"' || c == ';' || c == '\\';
            }

            private string ReadToken()
            {
                var start = _i;
                while (_i < _s.Length && !IsDelimiter(_s[_i]))
                {
                    _i++;
                }
                return _s.Substring(start, _i - start);
            }

            private T SplitName<T>(string token, Func<string, string, T> make)
            {
                var slash = token.IndexOf('/');
                if (slash <= 0 || token == "/")
                {
                    return make(null, token);
                }
                var name = token.Substring(slash + 1);
                if (name.Length == 0)
                {
                    throw Error("bad name '" + token + "'");
                }
                return make(token.Substring(0, slash), name);
            }

            private Edn ReadNumber(string tok)
            {
                var inv = CultureInfo.InvariantCulture;
                if (tok.EndsWith("N"))
                {
                    if (BigInteger.TryParse(tok.Substring(0, tok.Length - 1), NumberStyles.AllowLeadingSign, inv, out var big))
                    {
                        return NewEBigInt(big);
                    }
                }
                else if (tok.EndsWith("M"))
                {
                    if (decimal.TryParse(tok.Substring(0, tok.Length - 1), NumberStyles.Float, inv, out var dec))
                    {
                        return NewEDecimal(dec);
                    }
                }
                else if (tok.IndexOfAny(new[] {'.', 'e', 'E'}) >= 0)
                {
                    if (double.TryParse(tok, NumberStyles.Float, inv, out var d))
                    {
                        return NewEFloat(d);
                    }
                }
                else
                {
                    if (long.TryParse(tok, NumberStyles.AllowLeadingSign, inv, out var l))
                    {
                        return NewEInteger(l);
                    }
                    if (BigInteger.TryParse(tok, NumberStyles.AllowLeadingSign, inv, out var big))
                    {
                        return NewEBigInt(big);
                    }
                }
                throw Error("bad number '" + tok + "'");
            }

            private string ReadString()
            {
                _i++;
                var sb = new StringBuilder();
                while (true)
                {
                    if (AtEnd)
                    {
                        throw Error("unterminated string");
                    }
                    var c = _s[_i++];
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        throw Error("unterminated string");
                    }
                    var e = _s[_i++];
                    switch (e)
                    {
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case '\\': sb.Append('\\'); break;
                        case '"': sb.Append('"'); break;
                        case 'u':
                            if (_i + 4 > _s.Length || !int.TryParse(_s.Substring(_i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
                            {
                                throw Error("bad \\u escape");
                            }
                            sb.Append((char) code);
                            _i += 4;
                            break;
                        default: throw Error("bad escape '\\" + e + "'");
                    }
                }
            }

            private char ReadChar()
            {
                _i++;
                if (AtEnd)
                {
                    throw Error("bad character");
                }
                var start = _i;
                _i++;
                while (_i < _s.Length && !IsDelimiter(_s[_i]))
                {
                    _i++;
                }
                var tok = _s.Substring(start, _i - start);
                if (tok.Length == 1)
                {
                    return tok[0];
                }
                switch (tok)
                {
                    case "newline": return '\n';
                    case "return": return '\r';
                    case "space": return ' ';
                    case "tab": return '\t';
                }
                if (tok.Length == 5 && tok[0] == 'u' && int.TryParse(tok.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
                {
                    return (char) code;
                }
                throw Error("bad character '\\" + tok + "'");
            }
        }
    }
}
