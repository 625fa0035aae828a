#!/bin/bash
# The tests, after `dotnet build All.slnx`: the library's tests in one run, then the program's tests
# (trait Program=ObneNex) one class a run. Each of those starts the whole program; runs that started
# some forty programs in one Mono process died at times of a native crash (SIGSEGV in malloc), and
# Mono can deadlock while it unloads the tests' domain at the end of a run (its timer thread, aborted
# in a sort, raises an exception that exits the runner meanwhile). A class whose run ends by a signal
# or hangs for five minutes is run once more, and so is a run that found no X server (seen once in
# CI: every window failed with "Could not open display"); a failed test is never run again.
set -e
cd "$(dirname "$0")/.."
# Mono keeps user settings under XDG_DATA_HOME; a run that died while it wrote them left an empty
# user.config that failed every later run, so each run starts with settings of its own. So it does
# with a home of its own: Mono's file dialog opens in the last folder kept in ~/.mono/mwf_config, and
# once that folder was gone its Save showed a message box that no test answers, and the run hung.
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export XDG_DATA_HOME=$(mktemp -d) HOME=$(mktemp -d)
log=$(mktemp)
xvfb-run -a mono $runner tests/bin/Debug/Tests.dll -parallel none -noappdomain -notrait Program=ObneNex 2>&1 | tee "$log"; status=${PIPESTATUS[0]}
if [ $status -ne 0 ] && grep -q "Could not open display" "$log"; then
    echo "the library's run found no X server ($status); running it once more"
    xvfb-run -a mono $runner tests/bin/Debug/Tests.dll -parallel none -noappdomain -notrait Program=ObneNex
elif [ $status -ne 0 ]; then
    exit $status
fi
for file in $(grep -rl 'Trait("Program", "ObneNex")' tests --include=*.cs); do
    class="Tests.$(basename "$(dirname "$file")").$(basename "$file" .cs)"
    xvfb-run -a timeout -k 10 300 mono $runner tests/bin/Debug/Tests.dll -parallel none -noshadow -class "$class" 2>&1 | tee "$log"; status=${PIPESTATUS[0]}
    if [ $status -gt 128 ] || [ $status -eq 124 ] || { [ $status -ne 0 ] && grep -q "Could not open display" "$log"; }; then
        echo "$class: the run ended by signal, timed out or found no X server ($status); running it once more"
        xvfb-run -a timeout -k 10 300 mono $runner tests/bin/Debug/Tests.dll -parallel none -noshadow -class "$class"
    elif [ $status -ne 0 ]; then
        exit $status
    fi
done
