/*
 * Maps each D-pad direction to its own table of combos keyed by their input sequence string, so
 * one sequence can mean different combos under different directions. The constructor creates an
 * empty table for all nine directions, and the add, remove, clear and lookup methods each pick a
 * table by direction first.
 */
using System;
using System.Collections.Generic;


namespace ZenriTec.Objects.ComboSystem {
    public class ComboManager {
        private readonly Dictionary<DPadDirection, Dictionary<string, Combo>> mCombos = new Dictionary<DPadDirection, Dictionary<string, Combo>>();

        public ComboManager() {
            mCombos.Add(DPadDirection.None, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.Up, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.Down, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.Left, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.Right, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.UpRight, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.UpLeft, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.DownRight, new Dictionary<string, Combo>());
            mCombos.Add(DPadDirection.DownLeft, new Dictionary<string, Combo>());
        }

        /// <summary>
        /// Dictionary.Add throws if this direction already holds a combo with the same Sequence;
        /// remove the old one first to replace it.
        /// </summary>
        public void addCombo(DPadDirection dir, Combo combo) {
            mCombos[dir].Add(combo.Sequence, combo);
        }
        public void removeCombo(DPadDirection dir, string seq) {
            if (mCombos[dir].ContainsKey(seq)) {
                mCombos[dir].Remove(seq);
            }
        }
        public void clearCombos(DPadDirection dir) {
            mCombos[dir].Clear();
        }
        public void clearAll() {
            foreach (KeyValuePair<DPadDirection, Dictionary<String, Combo>> dic in mCombos) {
                dic.Value.Clear();
            }
        }

        /// <summary>
        /// Will return null if the sequence finds no match.
        /// </summary>
        public Combo evaluateSequence(DPadDirection dir, string seq) {
            // Only an exact string match is found; a prefix of a longer stored sequence returns
            // null.
            return (mCombos[dir].ContainsKey(seq)) ? (mCombos[dir])[seq] : null;
        }
    }
}
