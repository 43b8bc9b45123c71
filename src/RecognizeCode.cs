/*
 * Translates a line-based drawing script into a flat list of "name:value" command strings, then
 * replays that list on a Turtle. Recognize resets the shared static state and passes each line to
 * CreateCode, which validates it, resolves %-variables and appends the encoded command. The first
 * bad line is reported as "1:" plus its line number, and success as "0:null". DoWork runs only
 * after a successful Recognize, expanding repeat blocks and passing each command to DoCode, which
 * drives the turtle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThinkLib;

namespace DormeFen
{
    /// <summary>
    /// All state is static, so each Recognize call replaces the previously recognized script.
    /// </summary>
    class RecognizeCode
    {
        /// <summary>
        /// Integer variable values, keyed by name without the '%'.
        /// </summary>
        private static Dictionary<string, int> variables = new Dictionary<string, int>();
        /// <summary>
        /// A repeat block appears here as "opakuj:N", then its body, then "opakuj:konec".
        /// </summary>
        private static List<string> commands = new List<string>();
        /// <summary>
        /// Set from the start of Recognize until it succeeds; while set, DoWork returns at once.
        /// </summary>
        private static bool work = false;
        /// <summary>
        /// Body of the open repeat block, held back until its '}' line.
        /// </summary>
        private static List<string> opakujList = new List<string>();
        /// <summary>
        /// True while a repeat block is open; commands then go to opakujList.
        /// </summary>
        private static bool opakuj = false;
        /// <summary>
        /// Checked before every replayed command, so setting it stops the run at the next step.
        /// </summary>
        public static bool cancel = false;

        public static string Recognize(string text)
        {
            work = true;
            variables.Clear();
            commands.Clear();
            opakujList.Clear();
            opakuj = false;
            // Accepts both Unix and Windows line endings.
            string[] lines = text.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < lines.Length; i++)
            {
                // An empty line is skipped; the lines after it are read.
                if (lines[i] == "")
                {
                    continue;
                } 
                // Only checks that a '}' exists somewhere in the whole text.
                if (lines[i].Contains("{"))
                {
                    if (!text.Contains("}"))
                    {
                        return "1:" + (i + 1);
                    }
                }
                // On failure work stays true, so DoWork will not replay this partial program.
                if (CreateCode(lines[i]))
                {
                    return "1:" + (i + 1);
                }
            }
            work = false;
            return "0:null";
        }

        /// <summary>
        /// Returns true when the line is invalid. Checks look for substrings anywhere in the line,
        /// and the first matching branch wins.
        /// </summary>
        private static bool CreateCode(string code)
        {
            if (isVariable(code))
            {
                string[] items = code.Split('=');
                // Drops the leading '%', so "%a = 5" stores a = 5. A repeated name or a non-integer
                // value rejects the line.
                try
                {
                    string variable = items[0].Trim().Substring(1);
                    int value = Convert.ToInt32(items[1].Trim());
                    variables.Add(variable, value);
                }
                catch (Exception)
                {
                    return true;
                }
            }
            else if (code.Contains("posun(") && code.Contains(")"))
            {
                // The argument is the text between the first '(' and the first ')', so "posun( 10
                // )" gives "10".
                string value = code.Split('(')[1].Split(')')[0].Trim();
                // A '%' argument is replaced by the variable's integer value, and an unknown name
                // rejects the line. Any other argument must parse as a double but is stored as
                // written.
                if (value.Contains('%'))
                {
                    try
                    {
                        value = variables[value.Replace('%', ' ').Trim()].ToString();
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                else
                {
                    try
                    {
                        Convert.ToDouble(value);
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                if (opakuj)
                {
                    opakujList.Add("posun:" + value);
                }
                else
                {
                    commands.Add("posun:" + value);
                }
            }
            else if (code.Contains("vlevo(") && code.Contains(")"))
            {
                string value = code.Split('(')[1].Split(')')[0].Trim();
                if (value.Contains('%'))
                {
                    try
                    {
                        value = variables[value.Replace('%', ' ').Trim()].ToString();
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                else
                {
                    try
                    {
                        Convert.ToDouble(value);
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                if (opakuj)
                {
                    opakujList.Add("vlevo:" + value);
                }
                else
                {
                    commands.Add("vlevo:" + value);
                }
            }
            else if (code.Contains("vpravo(") && code.Contains(")"))
            {
                string value = code.Split('(')[1].Split(')')[0].Trim();
                if (value.Contains('%'))
                {
                    try
                    {
                        value = variables[value.Replace('%', ' ').Trim()].ToString();
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                else
                {
                    try
                    {
                        Convert.ToDouble(value);
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                if (opakuj)
                {
                    opakujList.Add("vpravo:" + value);
                }
                else
                {
                    commands.Add("vpravo:" + value);
                }
            }
            else if (code.Contains('}'))
            {
                foreach (var item in opakujList)
                {
                    commands.Add(item);
                }
                commands.Add("opakuj:konec");
                opakujList.Clear();
                opakuj = false;
            }
            else if (code.Contains("opakuj(") && code.Contains("){"))
            {
                // Nested blocks are rejected.
                if (opakuj)
                {
                    return true;
                }
                string count = code.Split('(')[1].Split(')')[0].Trim();
                if (count.Contains('%'))
                {
                    try
                    {
                        count = variables[count.Replace('%', ' ').Trim()].ToString();
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                else
                {
                    try
                    {
                        Convert.ToInt32(count);
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
                // Stores the count minus one because DoWork replays the body N extra times, then
                // runs it once more in its normal pass. For example, opakuj(3){ stores "opakuj:2",
                // giving 2 + 1 = 3 runs.
                commands.Add("opakuj:" + (Convert.ToInt32(count) - 1));
				opakuj = true;
            }
            else if (code.Contains("nekresli(") && code.Contains(")"))
            {
                commands.Add("nekresli");
            }
            else if (code.Contains("kresli(") && code.Contains(")"))
            {
                commands.Add("kresli");
            }
            else
            {
                // Any other non-empty line is an error. An empty string is accepted unless a block
                // is open, in which case the block is closed and an error is returned.
                if (code.Length > 0)
                {
                    return true;
                }
                else
                {
                    if (opakuj)
                    {
                        opakuj = false;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An exception is written to the console and ends the whole run.
        /// </summary>
        public static void DoWork(Turtle zelva)
        {
            if (work)
            {
                return;
            }
            try
            {
                for (int i = 0; i < commands.Count; i++)
                {
                    if (cancel)
                    {
                        break;
                    }
                    string[] code = commands[i].Split(':');
                    // Runs the body N times here, then once more as the outer loop steps through
                    // it.
                    if (code[0] == "opakuj" && code[1] != "konec") //opakuj:5
                    {
                        // If no end marker follows, last stays 0 and the extra repeats run
                        // nothing.
                        int last = 0;
                        for (int j = i; j < commands.Count; j++)
                        {
                            if (cancel)
                            {
                                break;
                            }
                            // The block ends at the first end marker after its opakuj marker.
                            if (commands[j].Split(':')[0] == "opakuj" && commands[j].Split(':')[1] == "konec")
                            {
                                last = j;
                                break;
                            }
                        }
                        for (int j = 0; j < Convert.ToInt32(code[1]); j++)
                        {
                            if (cancel)
                            {
                                break;
                            }
                            // k covers only the body, between the marker at i and the end marker
                            // at last.
                            for (int k = i + 1; k < last; k++)
                            {
                                if (cancel)
                                {
                                    break;
                                }
                                DoCode(zelva, commands[k]);
                            }
                        }
                    }
                    else
                    {
                        // The end marker also reaches DoCode, where it matches no branch.
                        DoCode(zelva, commands[i]);
                    }
                }
                // Clearing cancel lets the next DoWork start normally.
                if (cancel)
                {
                    cancel = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// A parse or turtle exception skips only this command.
        /// </summary>
        private static void DoCode(Turtle zelva, string code)
        {
            try
            {
                if (cancel)
                {
                    return;
                }
                string[] command = code.Split(':');
                if (command[0] == "posun")
                {
                    zelva.Forward(Convert.ToDouble(command[1]));
                }
                else if (command[0] == "vlevo")
                {
                    zelva.Left(Convert.ToDouble(command[1]));
                }
                else if (command[0] == "vpravo")
                {
                    zelva.Right(Convert.ToDouble(command[1]));
                }
                else if (code == "nekresli")
                {
                    zelva.BrushDown = false;
                }
                else if (code == "kresli")
                {
                    zelva.BrushDown = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Example: "%a = 5" qualifies, but "posun(%a)" does not.
        /// </summary>
        private static bool isVariable(string code)
        {
            if (code.Contains('%') && code.Contains('=') && !code.Contains('(') && !code.Contains(')'))
            {
                return true;
            }
            return false;
        }
    }
}
