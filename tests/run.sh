#!/bin/bash
# The tests, after `dotnet build All.slnx`: the parts' tests in one run, then the program's tests
# (trait Program=ObneNex) one class a run. Each of those starts the whole program; runs that started
# some forty programs in one Mono process died at times of a native crash (SIGSEGV in malloc), so a
# class whose run ends by a signal is run once more. A failed test is never run again.
set -e
cd "$(dirname "$0")/.."
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
xvfb-run -a mono $runner tests/bin/Debug/Tests.dll -parallel none -noappdomain -notrait Program=ObneNex
for file in $(grep -rl 'Trait("Program", "ObneNex")' tests --include=*.cs); do
    class="Tests.$(basename "$(dirname "$file")").$(basename "$file" .cs)"
    status=0
    xvfb-run -a mono $runner tests/bin/Debug/Tests.dll -parallel none -noshadow -class "$class" || status=$?
    if [ $status -gt 128 ]; then
        echo "$class: the run ended by signal $((status - 128)); running it once more"
        xvfb-run -a mono $runner tests/bin/Debug/Tests.dll -parallel none -noshadow -class "$class"
    elif [ $status -ne 0 ]; then
        exit $status
    fi
done
